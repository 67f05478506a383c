// Stand-in for the support-case server that these machines lack, which the front end's system
// information service (008 SystemInformationService.Support.cs) sends a support case to. It takes
// a case (POST /api/cases, the case's details as JSON) and a case's diagnostic report
// (POST /api/cases/<number>/report, plain text), keeps each in the data folder
// (<dataDir>/<number>/case.json, report.txt) and answers each with one result as the caller reads
// it: {"IsSuccess":true,"SuccessMessage":<case number>} or {"IsSuccess":false,"ErrorMessage":...,
// "ErrorCode":9002} for a case without a subject, a message, or an e-mail address where a name is
// given (RequiredFieldException), and 9005 for a report to an unknown case (InvalidCaseException).
// It listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SupportServer
{
    internal static class Program
    {
        private static readonly object CaseLock = new object();

        private static int Main(string[] args)
        {
            if (args.Length != 3 || args[0] != "serve")
            {
                Console.Error.WriteLine("SupportServer.exe serve <port> <dataDir>");
                return 1;
            }

            Directory.CreateDirectory(args[2]);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{args[1]}/");
            listener.Start();
            Console.WriteLine($"Taking support cases into {Path.GetFullPath(args[2])} on http://127.0.0.1:{args[1]}/");
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                JObject answer;
                try
                {
                    answer = Answer(args[2], context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/').Split('/'), body);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    answer = null;
                }

                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} -> {answer?.ToString(Newtonsoft.Json.Formatting.None) ?? "404"}");
                context.Response.StatusCode = answer == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(answer?.ToString() ?? "");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static JObject Answer(string dataDir, string method, string[] path, string body)
        {
            if (method != "POST" || path.Length < 2 || path[0] != "api" || path[1] != "cases")
            {
                return null;
            }

            if (path.Length == 2)
            {
                var details = JObject.Parse(body);
                bool anonymous = string.IsNullOrEmpty((string)details["FirstName"]) || (string)details["FirstName"] == "Anonymous";
                var missing = new[] { "Subject", "Message" }.Concat(anonymous ? new string[0] : new[] { "Email" })
                    .Where(field => string.IsNullOrWhiteSpace((string)details[field])).ToArray();
                if (missing.Length > 0)
                {
                    return Failed("Required field missing: " + string.Join(", ", missing) + ".", 9002);
                }

                string number;
                lock (CaseLock)
                {
                    number = (Directory.GetDirectories(dataDir).Length + 1).ToString("D8");
                    Directory.CreateDirectory(Path.Combine(dataDir, number));
                    File.WriteAllText(Path.Combine(dataDir, number, "case.json"), details.ToString());
                }
                return new JObject { ["IsSuccess"] = true, ["SuccessMessage"] = number };
            }

            if (path.Length == 4 && path[3] == "report")
            {
                if (!Directory.Exists(Path.Combine(dataDir, path[2])) || path[2].Contains(".."))
                {
                    return Failed("No case " + path[2] + ".", 9005);
                }
                File.WriteAllText(Path.Combine(dataDir, path[2], "report.txt"), body);
                return new JObject { ["IsSuccess"] = true, ["SuccessMessage"] = "Report added to case " + path[2] + "." };
            }

            return null;
        }

        private static JObject Failed(string message, int code) =>
            new JObject { ["IsSuccess"] = false, ["ErrorMessage"] = message, ["ErrorCode"] = code };
    }
}
