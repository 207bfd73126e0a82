/*
 * A plain stand-in for the recharge server, a billing service that cannot be had here; it is not
 * the real server. It listens on 127.0.0.1 at the port given on its command line and answers every
 * top-up (/recharge) and confirmation (/sure) as refused: status 0, "unpaid". Only a caller in the
 * same process, such as a test, can make it answer otherwise, by queueing answers with Enqueue.
 * Each answer is the status on its first line and the text after it. Requests keeps what was asked.
 */
namespace InjectDLL.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;

    public class RechargeServer
    {
        private readonly Queue<string> answers = new Queue<string>();
        private readonly HttpListener listener = new HttpListener();
        public readonly List<string> Requests = new List<string>();

        public RechargeServer(int port)
        {
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.listener.Start();
            new Thread(new ThreadStart(this.Serve)) { IsBackground = true }.Start();
        }

        public void Enqueue(int status, string text)
        {
            lock (this.answers)
            {
                this.answers.Enqueue(status + "\n" + text);
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context = this.listener.GetContext();
                string answer = "0\nunpaid";
                lock (this.answers)
                {
                    this.Requests.Add(context.Request.Url.AbsolutePath + "?" + new StreamReader(context.Request.InputStream).ReadToEnd());
                    if (this.answers.Count != 0)
                    {
                        answer = this.answers.Dequeue();
                    }
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static void Main(string[] args)
        {
            new RechargeServer(int.Parse(args[0]));
            Console.WriteLine("Recharge server stand-in on 127.0.0.1:" + args[0] + ", answering refused.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
