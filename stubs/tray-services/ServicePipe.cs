// Stand-in transport to a local service: one call is one connection to the named pipe the
// service listens on, one JSON line out ({"Method": name, "Args": [...]}) and one JSON line back
// (the result). A service that is not running makes the call throw EndpointNotFoundException, as
// a WCF client's call does.
using System;
using System.IO;
using System.IO.Pipes;
using System.ServiceModel;
using Newtonsoft.Json;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel
{
    internal static class ServicePipe
    {
        private const int ConnectTimeoutMs = 1000;

        internal static T Call<T>(string pipeName, string method, params object[] args)
        {
            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                try
                {
                    pipe.Connect(ConnectTimeoutMs);
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    throw new EndpointNotFoundException($"There was no endpoint listening at net.pipe://localhost/{pipeName}.", e);
                }
                var writer = new StreamWriter(pipe) { AutoFlush = true };
                writer.WriteLine(JsonConvert.SerializeObject(new { Method = method, Args = args }));
                var reply = new StreamReader(pipe).ReadLine();
                if (reply == null)
                {
                    throw new CommunicationException($"{pipeName} closed the connection without a reply to {method}.");
                }
                return JsonConvert.DeserializeObject<T>(reply);
            }
        }
    }
}
