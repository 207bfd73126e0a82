/*
 * Opens the Charge dialog as a host program does, fills its boxes, clicks its buttons and answers
 * its message boxes, with Module1 talking over HTTP to the recharge server stand-in on 127.0.0.1.
 */
namespace InjectDLL.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;
    using InjectDLL.Stubs;
    using Xunit;

    public class ChargeTests
    {
        private static readonly RechargeServer Server = new RechargeServer(8765);

        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the shared state before each
        /// one. LoginType 0 means a game account, and NeedSoftID 7 is what shows up as softId=7 in
        /// the request.
        /// </summary>
        public ChargeTests()
        {
            Server.Requests.Clear();
            Module1.ServerUrl = "http://127.0.0.1:8765/";
            Module1.LoginType = 0;
            Module1.NeedSoftID = 7;
        }

        /// <summary>
        /// Runs a new dialog, calls act with it once it is up, then closes it. Each message box it shows is
        /// noted as "caption|text" and answered with the next of answers (OK when none is left).
        /// </summary>
        private static List<string> Run(Action<Charge> act, params DialogResult[] answers)
        {
            Charge form = new Charge();
            List<string> shown = new List<string>();
            Queue<DialogResult> queue = new Queue<DialogResult>(answers);
            // Both timers are WinForms timers, so they tick on the UI thread. They keep ticking
            // inside the modal loop of a message box, which is how the answer timer can reach a
            // box while the dialog waits on it.
            Timer answer = new Timer { Interval = 20 };
            Timer start = new Timer { Interval = 20 };
            answer.Tick += delegate
            {
                // The list is copied first because answering a box closes it, and that changes
                // Application.OpenForms during the loop.
                foreach (Form box in new ArrayList(Application.OpenForms))
                {
                    // The DialogResult check skips a box that was answered but is not closed yet,
                    // so no box is noted twice.
                    if (box != form && box.DialogResult == DialogResult.None)
                    {
                        // The text comes from the box form's private msgbox_text field, read by
                        // reflection.
                        shown.Add(box.Text + "|" + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.DialogResult = queue.Count == 0 ? DialogResult.OK : queue.Dequeue();
                    }
                }
            };
            start.Tick += delegate
            {
                // The timer is stopped before act runs, because act may open modal boxes, and the
                // timer would otherwise tick again and rerun act inside them.
                start.Stop();
                act(form);
                // Closing the main form ends Application.Run below, and Run then returns what was
                // noted.
                form.Close();
            };
            answer.Start();
            start.Start();
            Application.Run(form);
            answer.Dispose();
            start.Dispose();
            return shown;
        }

        private static string Text(Form form, string name)
        {
            return form.Controls[name].Text;
        }

        /// <summary>
        /// The header, then each account box's text and whether it is read-only.
        /// </summary>
        private static string[] Boxes(Form form)
        {
            TextBox user = (TextBox)form.Controls["tBUserID"];
            TextBox userS = (TextBox)form.Controls["tBUserIDS"];
            return new[] { Text(form, "label12"), user.Text + " " + user.ReadOnly, userS.Text + " " + userS.ReadOnly };
        }

        private static void Fill(Form form, string cardId, string cardCode, string userId, string userIdS)
        {
            form.Controls["tBCardID"].Text = cardId;
            form.Controls["tBCardCode"].Text = cardCode;
            form.Controls["tBUserID"].Text = userId;
            form.Controls["tBUserIDS"].Text = userIdS;
            ((Button)form.Controls["bnReCharge"]).PerformClick();
        }

        [Fact]
        public void GameAccountLeavesBothAccountBoxesEditable()
        {
            string[] seen = null;
            Run(form => seen = Boxes(form));
            Assert.Equal(new[] { "对您的游戏帐号充值：", " False", " False" }, seen);
        }

        [Fact]
        public unsafe void ThisComputerFillsBothAccountBoxesWithTheMacAddressFetchedOnce()
        {
            // MacID is cleared so the dialog has to fetch it. Running the dialog twice and getting
            // the same non-zero pointer both times shows it is fetched once and then reused.
            Module1.LoginType = 1;
            Module1.MacID = null;
            string mac = new string(Module1.GetMACAddressStr());
            List<IntPtr> fetched = new List<IntPtr>();
            for (int i = 0; i < 2; i++)
            {
                string[] seen = null;
                Run(form => seen = Boxes(form));
                Assert.Equal(new[] { "对您的这台计算机充值：", mac + " True", mac + " True" }, seen);
                fetched.Add((IntPtr)Module1.MacID);
            }
            Assert.NotEqual(IntPtr.Zero, fetched[0]);
            Assert.Equal(fetched[0], fetched[1]);
        }

        [Theory]
        [InlineData("", "p", "u", "u", "充值卡号不能为空，请输入正确的充值卡号。")]
        [InlineData("c", "", "u", "u", "充值卡密码不能为空，请输入正确的充值卡密码。")]
        [InlineData("c", "p", "u", "v", "游戏帐号不相同，检查并输入正确的游戏帐号。")]
        public void BadInputStopsBeforeAnythingIsSent(string cardId, string cardCode, string userId, string userIdS, string message)
        {
            List<string> shown = Run(form => Fill(form, cardId, cardCode, userId, userIdS));
            Assert.Equal(new[] { "帐号充值|" + message }, shown);
            // Each bad input is refused in the dialog, so the server gets no request at all.
            Assert.Empty(Server.Requests);
        }

        [Theory]
        [InlineData(null, "卡号或密码错误，充值失败。", "c1p1")]
        [InlineData("2027-06-30 added 30 days", "充值成功。有效期:2027-06-30", "")]
        public void TopUpSendsTheCardAndClearsItOnlyWhenToppedUp(string answer, string message, string card)
        {
            // With a null answer nothing is queued, and the stub's refusal leaves "c1" and "p1" in
            // the boxes. With status 10 and "2027-06-30 added 30 days", only the leading date
            // appears in the message, and both card boxes are cleared.
            if (answer != null)
            {
                Server.Enqueue(10, answer);
            }
            string left = null;
            List<string> shown = Run(form =>
            {
                Fill(form, "c1", "p1", "u1", "u1");
                // This is read after Fill returns, which is after its message box has been
                // answered.
                left = Text(form, "tBCardID") + Text(form, "tBCardCode");
            });
            Assert.Equal(new[] { "帐号充值|" + message }, shown);
            Assert.Equal(card, left);
            // The request body keeps the field order that UserRecharge builds.
            Assert.Equal(new[] { "/recharge?account=u1&cardId=c1&cardCode=p1&loginType=0&softId=7" }, Server.Requests);
        }

        [Fact]
        public void ConfirmationAnsweredYesTopsUpWithTheConfirmedExpiryDate()
        {
            // The two answers are used in order: status 2 and the prompt for /recharge, then
            // status 10 for the /sure request that follows a Yes.
            Server.Enqueue(2, "Change to 2 roles?");
            Server.Enqueue(10, "2028-01-31");
            List<string> shown = Run(form => Fill(form, "c3", "p3", "u3", "u3"), DialogResult.Yes);
            Assert.Equal(new[] { "充值确认|Change to 2 roles?", "帐号充值|充值成功。有效期:2028-01-31" }, shown);
            Assert.Equal("/sure?account=u3&cardId=c3&cardCode=p3", Server.Requests[1]);
        }

        [Fact]
        public void ConfirmationAnsweredNoEndsQuietly()
        {
            // Answering No sends no /sure request, so only the first request is made.
            Server.Enqueue(2, "Change to 2 roles?");
            List<string> shown = Run(form => Fill(form, "c4", "p4", "u4", "u4"), DialogResult.No);
            Assert.Equal(new[] { "充值确认|Change to 2 roles?" }, shown);
            Assert.Single(Server.Requests);
        }

        [Fact]
        public void CloseButtonClosesTheDialog()
        {
            bool closed = false;
            Run(form =>
            {
                ((Button)form.Controls["bnRet"]).PerformClick();
                // The form is read right after the click, so this shows that the close button
                // closes and disposes it straight away.
                closed = form.IsDisposed;
            });
            Assert.True(closed);
        }
    }
}
