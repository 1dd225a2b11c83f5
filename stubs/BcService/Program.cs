// Replacement of the Business Central MelmetixService SOAP codeunit for this project's runs and tests, on loopback.
// Serves SOAP 1.1 over plain http on 127.0.0.1 at {AosUri}/{Tenant}/WS/{Company}/Codeunit/MelmetixService,
// checks Basic authentication against the user and key it is started with, and answers Tables, Columns and
// TableData from data.json (next to the program).
//
//   dotnet stubs/BcService/bin/Debug/net10.0/BcService.dll --port 7048 --user U --key K [--parent-pid N]
// With --parent-pid it ends when process N ends (the test fixture passes its own id).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace BcService
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "urn:microsoft-dynamics-schemas/codeunit/MelmetixService";
        private static readonly Regex ServicePath = new Regex("/WS/(?<company>[^/]+)/Codeunit/MelmetixService$", RegexOptions.IgnoreCase);

        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }

            if (!options.TryGetValue("port", out var portText) || !int.TryParse(portText, out var port)
                || !options.TryGetValue("user", out var user) || !options.TryGetValue("key", out var key))
            {
                Console.Error.WriteLine("usage: BcService --port N --user USER --key KEY [--parent-pid N]");
                return 2;
            }

            var store = BcStore.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            var expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + key));

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.Run(context => Handle(context, store, expectedAuthorization));
            if (options.TryGetValue("parent-pid", out var parentPid))
            {
                StopWithParent(int.Parse(parentPid));
            }

            Console.WriteLine($"BC MelmetixService replacement listening on http://127.0.0.1:{port}/<AosUri path>/<tenant>/WS/<company>/Codeunit/MelmetixService");
            app.Run();
            return 0;
        }

        /// <summary>
        /// Ends the program once the process that started it has gone, however that one ended.
        /// </summary>
        private static void StopWithParent(int parentPid)
        {
            var watcher = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        using (var parent = Process.GetProcessById(parentPid))
                        {
                            if (parent.HasExited)
                            {
                                break;
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        break;
                    }

                    Thread.Sleep(1000);
                }

                Environment.Exit(0);
            });
            watcher.IsBackground = true;
            watcher.Start();
        }

        private static async Task Handle(HttpContext context, BcStore store, string expectedAuthorization)
        {
            var match = ServicePath.Match(context.Request.Path.Value ?? "");
            // Only a POST to the service path gets an answer here, so any other method, such as a
            // GET for the service description, gets 404 from this stub, unlike Business Central,
            // which answers a GET on a published SOAP web service URL with that service's WSDL.
            if (!match.Success || !HttpMethods.IsPost(context.Request.Method))
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }

            if (context.Request.Headers.Authorization.ToString() != expectedAuthorization)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                context.Response.Headers.WWWAuthenticate = "Basic realm=\"MelmetixService\"";
                return;
            }

            XElement reply;
            try
            {
                var company = Uri.UnescapeDataString(match.Groups["company"].Value);
                if (!store.CompanyExists(company))
                {
                    throw new BcServiceException($"Cannot open company '{company}': it does not exist.");
                }

                var envelope = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
                var operation = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
                reply = new XElement(Service + (operation?.Name.LocalName + "_Result"),
                    new XAttribute("xmlns", Service.NamespaceName),
                    new XElement(Service + "return_value", Answer(store, operation)));
            }
            catch (BcServiceException ex)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                reply = new XElement(Soap + "Fault",
                    new XElement("faultcode", "s:Client"),
                    new XElement("faultstring", ex.Message));
            }

            var document = new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
                new XElement(Soap + "Body", reply)));
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(document.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
        }

        private static string Answer(BcStore store, XElement operation)
        {
            if (operation == null || operation.Name.Namespace != Service)
            {
                throw new BcServiceException("The request holds no MelmetixService operation.");
            }

            switch (operation.Name.LocalName)
            {
                case "Tables":
                    return store.Tables();
                case "Columns":
                    return store.Columns((string)operation.Element(Service + "tableName"));
                case "TableData":
                    return store.TableData(
                        (int)operation.Element(Service + "tableID"),
                        operation.Elements(Service + "columnids").Select(e => (int)e).ToList(),
                        (int?)operation.Element(Service + "start") ?? 0,
                        (int?)operation.Element(Service + "limit") ?? 0,
                        operation.Elements(Service + "filters").Select(e => e.Value).ToList());
                default:
                    throw new BcServiceException($"The operation '{operation.Name.LocalName}' is not supported.");
            }
        }
    }
}
