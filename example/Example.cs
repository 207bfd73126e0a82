/*
 * The host program's part, and no more: it sets Module1's settings and opens the Charge dialog.
 * Its argument is the login type (1 tops up this computer, anything else a game account); it points
 * the dialog at the recharge server stand-in from stubs/ on 127.0.0.1:8090.
 */
namespace InjectDLL
{
    using System.Windows.Forms;

    public static class Example
    {
        private static void Main(string[] args)
        {
            Module1.LoginType = args.Length == 0 ? 0 : int.Parse(args[0]);
            Module1.ServerUrl = "http://127.0.0.1:8090/";
            Application.Run(new Charge());
        }
    }
}
