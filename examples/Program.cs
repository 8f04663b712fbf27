using System;
using System.Text;
using KFdFactuBD;

// Does the COM client's part: Example HOST PORT USER PASSWORD PROVIDER COMMANDTEXT SQL
class Program
{
    static void Main(string[] args)
    {
        KFdFactu server = new KFdFactu();
        server.Set_Appserver(args[0], args[1]);
        object login;
        string error;
        int code = server.ProgramLogin(new object[] { args[2], args[3] }, out login, out error);
        // login is cast to object[] only when code is 0; a failed login reports through error
        // instead.
        Console.WriteLine("ProgramLogin: " + code + " " + (code == 0 ? string.Join(",", (object[])login) : error));
        if (code == 0)
        {
            int recs;
            // A DBNull.Value parameter goes to the server as a single empty string, as the tests
            // show.
            object param = DBNull.Value, owner = null;
            byte[] packet = (byte[])server.AS_GetRecords(args[4], -1, out recs, 0, args[5], ref param, ref owner);
            Console.WriteLine("AS_GetRecords: " + recs + " records, packet " + Encoding.UTF8.GetString(packet));
            object rows;
            code = server.EjecutarSQL(new object[] { args[6] }, out rows, out error);
            Console.WriteLine("EjecutarSQL: " + code + " " + string.Join(",", (object[])rows) + " " + error);
        }
        server.Dispose();
    }
}
