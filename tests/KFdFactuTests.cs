using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KFdFactuBD;
using Xunit;

public class KFdFactuTests : IDisposable
{
    const string Port = "8734";
    ServiceHost host = StandIn.KFdFactuWCF.Host("localhost", Port);
    KFdFactu server = new KFdFactu();

    public KFdFactuTests()
    {
        server.Set_Appserver("localhost", Port);
    }

    public void Dispose()
    {
        server.Dispose();
        host.Close();
    }

    void RestartHost()
    {
        host.Close();
        host = StandIn.KFdFactuWCF.Host("localhost", Port);
    }

    void Login()
    {
        object data;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "pw" }, out data, out error));
    }

    string Records(object param)
    {
        int recs;
        object owner = null;
        byte[] packet = (byte[])server.AS_GetRecords("Clientes", -1, out recs, 0, "SELECT", ref param, ref owner);
        Assert.Equal("", param);
        return recs + " " + Encoding.UTF8.GetString(packet);
    }

    [Fact]
    public void LoginReturnsCodeDataAndError()
    {
        object data;
        string error;
        Assert.Equal(1, server.ProgramLogin(new object[] { "", "pw" }, out data, out error));
        Assert.Equal("User and password are required", error);
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "pw" }, out data, out error));
        Assert.Equal(new object[] { "ana" }, data);
    }

    [Fact]
    public void AppServerReadsConvertParamsAndReturnAnswers()
    {
        Login();
        Assert.Equal("1 Clientes|SELECT|1:5", Records(5));
        Assert.Equal("1 Clientes|SELECT|1:", Records(DBNull.Value));
        Assert.Equal("2 Clientes|SELECT|2:a,b", Records(new object[] { "a", "b" }));
        object owner = "o";
        Assert.Equal("Cargos|o", server.AS_GetParams("Cargos", ref owner));
        Assert.Equal("Cargos|r|2", server.AS_RowRequest("Cargos", "r", 2, ref owner));
        Assert.Equal("Clientes;Cargos", server.AS_GetProviderNames());
    }

    [Fact]
    public void AppServerWritesReturnErrorsAndReachTheServer()
    {
        Login();
        int errors;
        object owner = null, param = "p";
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errors, ref owner));
        Assert.Equal(0, errors);
        Assert.Equal("Empty delta for Clientes", server.AS_ApplyUpdates("Clientes", "", 0, out errors, ref owner));
        Assert.Equal(1, errors);
        server.AS_Execute("Clientes", "UPDATE", ref param, ref owner);
        Assert.Equal("Clientes|UPDATE|p", owner);
    }

    [Fact]
    public void CustomRequestsSendDBNullAsOneEmptyString()
    {
        Login();
        object data;
        Assert.Equal("Cargos|1:", server.AS_DataRequest("Cargos", DBNull.Value));
        Assert.Equal(0, server.Generic(DBNull.Value, out data));
        Assert.Equal(new object[] { "" }, data);
    }

    [Fact]
    public void ServiceCallsCarryValuesAndResults()
    {
        Login();
        object data;
        string error;
        Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
        Assert.Equal(new object[] { "SELECT 1" }, data);
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
        server.AsignaEmpresa(new object[] { "01" });
        server.ActualizarSalidas("NM100");
        server.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "x", "A", "ana", out data);
        Assert.Equal(new object[] { "2:p1,p2", "x", "A", "ana", "1:01", "NM100" }, data);
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void ServerFaultBecomesComExceptionWithItsText()
    {
        Assert.Equal("No login in this session", Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);
    }

    [Fact]
    public void DroppedSessionIsRebuiltWithTheSavedLogin()
    {
        Login();
        RestartHost();
        Assert.Equal("1 Clientes|SELECT|1:", Records(DBNull.Value));
        RestartHost();
        object data;
        string error;
        Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
        RestartHost();
        object param = "p", owner = null;
        Assert.Throws<COMException>(() => server.AS_Execute("Clientes", "UPDATE", ref param, ref owner));
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        server.Dispose();
        var channel = (IClientChannel)typeof(KFdFactu).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        Assert.Equal(CommunicationState.Closed, channel.State);
    }
}
