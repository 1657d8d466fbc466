// Stand-in for the vendor's licence request server behind servers.lst's addrequestlink, which
// can't be had. It stands in for a licence server, so it always refuses: each request that
// UserInfoDlg sends is answered with a refusal, never "OK", that names what it received.
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace LicenseRequestServer
{
    class Program
    {
        const string Prefix = "http://localhost:8731/";

        static void Main()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Console.WriteLine("Refusing licence requests at " + Prefix + "addrequest");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var query = context.Request.QueryString;
                string received = string.Join(", ", query.AllKeys.Select(key => key + "=" + query[key]));
                byte[] body = Encoding.UTF8.GetBytes("Refused: no licence is granted here. Received " + received);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
