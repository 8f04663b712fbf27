using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading;
using KFdFactuBD;
using Xunit;

// Holds back the replies to one action for two seconds and counts them.
class SlowReplies : IServiceBehavior, IDispatchMessageInspector
{
    public string Action;
    public int Count;

    public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }
    public void Validate(ServiceDescription description, ServiceHostBase host) { }

    public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
    {
        foreach (ChannelDispatcher cd in host.ChannelDispatchers)
            foreach (EndpointDispatcher ed in cd.Endpoints) ed.DispatchRuntime.MessageInspectors.Add(this);
    }

    /// <summary>
    /// The returned action comes back as the state argument of BeforeSendReply.
    /// </summary>
    public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
    {
        return request.Headers.Action;
    }

    public void BeforeSendReply(ref Message reply, object action)
    {
        // Matched against the contract's action URI. Count goes up before the sleep, so a call
        // counts once the server has handled it, even if the client times out waiting for the
        // reply.
        if (("http://kactus/IKFdFactuWCF/" + Action).Equals(action)) { Count++; Thread.Sleep(2000); }
    }
}

public class KFdFactuTests : IDisposable
{
    /// <summary>
    /// Each test opens a host on this fixed port and closes it in Dispose, so the next test can
    /// bind it again.
    /// </summary>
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

    IClientChannel Channel()
    {
        // Reads the private field "com" by reflection, so renaming that field breaks Channel().
        return (IClientChannel)typeof(KFdFactu).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
    }

    // Moves the server to a stand-in on port 8735 whose replies to action come after the
    // channel's one-second timeout, and returns how many of those calls reached it.
    int TimedOutCalls(string action, Action call)
    {
        SlowReplies slow = new SlowReplies { Action = action };
        ServiceHost sh = StandIn.KFdFactuWCF.Host("localhost", "8735", slow);
        server.Set_Appserver("localhost", "8735");
        Login();
        // One second is under the two-second delay in SlowReplies, so the call times out.
        Channel().OperationTimeout = TimeSpan.FromSeconds(1);
        // Closing in finally frees port 8735 for the next TimedOutCalls, even when the assertion
        // fails.
        try { Assert.Throws<COMException>(call); }
        finally { sh.Close(); }
        return slow.Count;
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
        // The ref param is expected to come back as an empty string, whatever was passed in.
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
        host.Close();
        // Once the host is closed, login reports failure through its code rather than throwing.
        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "pw" }, out data, out error));
    }

    [Fact]
    public void AppServerReadsConvertParamsAndReturnAnswers()
    {
        Login();
        // A scalar is sent as one item ("1:5"), DBNull.Value as one empty item ("1:"), and an
        // object[] item by item ("2:a,b").
        Assert.Equal("1 Clientes|SELECT|1:5", Records(5));
        Assert.Equal("1 Clientes|SELECT|1:", Records(DBNull.Value));
        Assert.Equal("2 Clientes|SELECT|2:a,b", Records(new object[] { "a", "b" }));
        object owner = "o";
        Assert.Equal("Cargos|o", server.AS_GetParams("Cargos", ref owner));
        Assert.Equal("Cargos|r|2", server.AS_RowRequest("Cargos", "r", 2, ref owner));
        // The names come in the order this session first asked for them.
        Assert.Equal("Clientes;Cargos", server.AS_GetProviderNames());
    }

    [Fact]
    public void AppServerWritesReturnErrorsAndReachTheServer()
    {
        Login();
        int errors;
        object owner = null, param = "p";
        // A null answer from the server reaches the caller as DBNull.Value.
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errors, ref owner));
        Assert.Equal(0, errors);
        Assert.Equal("Empty delta for Clientes", server.AS_ApplyUpdates("Clientes", "", 0, out errors, ref owner));
        Assert.Equal(1, errors);
        server.AS_Execute("Clientes", "UPDATE", ref param, ref owner);
        Assert.Equal("Clientes|UPDATE|p", owner);
        // A result of 1 means the timed-out write reached the server once and was not sent again.
        Assert.Equal(1, TimedOutCalls("AS_ApplyUpdates", () => server.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errors, ref owner)));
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
        // "1:01" is the count-prefixed text stored by AsignaEmpresa, and "NM100" is the text
        // stored by ActualizarSalidas.
        Assert.Equal(new object[] { "2:p1,p2", "x", "A", "ana", "1:01", "NM100" }, data);
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        Assert.Equal(1, TimedOutCalls("EjecutarSQL", () => server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error)));
    }

    [Fact]
    public void ServerFaultBecomesComExceptionWithItsText()
    {
        // A fresh session has no login, so the server's fault text becomes the COMException
        // message.
        Assert.Equal("No login in this session", Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);
    }

    [Fact]
    public void DroppedSessionIsRebuiltWithTheSavedLogin()
    {
        Login();
        RestartHost();
        // After the restart, the read succeeds because the saved login rebuilds the session.
        Assert.Equal("1 Clientes|SELECT|1:", Records(DBNull.Value));
        RestartHost();
        object param = "p", owner = null;
        // A write after a dropped session is expected to throw instead of being rebuilt like the
        // read.
        Assert.Throws<COMException>(() => server.AS_Execute("Clientes", "UPDATE", ref param, ref owner));
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        server.Dispose();
        Assert.Equal(CommunicationState.Closed, Channel().State);
    }
}
