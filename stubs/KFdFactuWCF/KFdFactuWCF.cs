// Stand-in for the application server that implements IKFdFactuWCF over net.tcp. It answers
// from what each call brings: it holds no data, and every call but ProgramLogin needs a session
// that has logged in. Object-typed slots are answered with strings, numbers or byte[], because
// Mono's WCF does not carry an object[] there, nor a fault's text without exception details.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using KFdFactuBD.ServiceReference;

namespace StandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KFdFactuWCF : IKFdFactuWCF
    {
        private string user, empresa, salidas;
        private readonly List<string> providers = new List<string>();

        public static ServiceHost Host(string host, string port, params IServiceBehavior[] behaviors)
        {
            ServiceHost sh = new ServiceHost(typeof(KFdFactuWCF));
            sh.AddServiceEndpoint(typeof(IKFdFactuWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + ":" + port + "/KFdFactuWCF");
            foreach (IServiceBehavior behavior in behaviors) sh.Description.Behaviors.Add(behavior);
            sh.Open();
            return sh;
        }

        static void Main(string[] args)
        {
            ServiceHost sh = Host(args.Length > 0 ? args[0] : "localhost", args.Length > 1 ? args[1] : "8733");
            Console.WriteLine("Listening at " + sh.Description.Endpoints[0].Address + "; Enter stops it.");
            Console.ReadLine();
            sh.Close();
        }

        private void LoggedIn()
        {
            if (user == null) throw new FaultException("No login in this session");
        }

        private string Ask(string provider)
        {
            LoggedIn();
            if (!providers.Contains(provider)) providers.Add(provider);
            return provider;
        }

        private static string Text(object[] items)
        {
            return items.Length + ":" + string.Join(",", items);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "User and password are required";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Ask(ProviderName);
            bool empty = Delta == null || "".Equals(Delta) || (Delta is byte[] && ((byte[])Delta).Length == 0);
            ErrorCount = empty ? 1 : 0;
            return empty ? "Empty delta for " + ProviderName : null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Encoding.UTF8.GetBytes(Ask(ProviderName) + "|" + CommandText + "|" + Text(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Ask(ProviderName) + "|" + Text(Data);
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            return string.Join(";", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Ask(ProviderName) + "|" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Ask(ProviderName) + "|" + Row + "|" + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Ask(ProviderName) + "|" + CommandText + "|" + Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            salidas = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = new object[] { Text(pArrPrograma), pStParams, pStTipUsua, pStCodUsua, empresa, salidas };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            empresa = Text(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
