/*
 * A Windows Forms dialog that sends a prepaid card number and password to Module1 to top up either
 * a typed game account or this computer. When the form loads, the target is chosen from
 * Module1.LoginType. The top-up button checks the inputs first. It then calls UserRecharge and
 * reacts to Module1.HttpStatus in a loop, which lets the server ask for confirmation before the
 * top-up completes.
 */
namespace InjectDLL
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class Charge : Form
    {
        private Button bnRet;
        private Button bnReCharge;
        private System.ComponentModel.Container components = null;
        private Label label1;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private TextBox tBCardCode;
        private TextBox tBCardID;
        private TextBox tBUserID;
        private TextBox tBUserIDS;

        /// <summary>
        /// If InitializeComponent throws, the half-built form is disposed before the exception is
        /// rethrown.
        /// </summary>
        public Charge()
        {
            try
            {
                this.InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        private void bnRet_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void bnReCharge_Click(object sender, EventArgs e)
        {
            string info = null;
            // The card fields must not be empty, and the first account box must not be empty and
            // must match the second.
            if (this.tBCardID.Text.Length == 0)
            {
                MessageBox.Show("充值卡号不能为空，请输入正确的充值卡号。", "帐号充值", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (this.tBCardCode.Text.Length == 0)
            {
                MessageBox.Show("充值卡密码不能为空，请输入正确的充值卡密码。", "帐号充值", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (this.tBUserID.Text.Length == 0 || this.tBUserID.Text.CompareTo(this.tBUserIDS.Text) != 0)
            {
                MessageBox.Show("游戏帐号不相同，检查并输入正确的游戏帐号。", "帐号充值", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The returned text does two jobs: it is the confirmation prompt when HttpStatus
                // is 2, and its first ten characters are the expiry date when HttpStatus is 10.
                info = Module1.UserRecharge(this.tBUserID.Text, this.tBCardID.Text, this.tBCardCode.Text, Module1.LoginType, Module1.NeedSoftID);
                while (true)
                {
                    if (Module1.HttpStatus == 10)
                    {
                        MessageBox.Show("充值成功。有效期:" + info.Substring(0, 10), "帐号充值", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.tBCardID.Text = "";
                        this.tBCardCode.Text = "";
                        break;
                    }
                    // Any status other than 10 or 2 is reported as a wrong card number or
                    // password.
                    if (Module1.HttpStatus != 2)
                    {
                        MessageBox.Show("卡号或密码错误，充值失败。", "帐号充值", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    }
                    // After Yes, UserRechargeSure's answer replaces info and the loop tests
                    // HttpStatus again. No ends the attempt quietly.
                    if (MessageBox.Show(info, "充值确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        break;
                    }
                    info = Module1.UserRechargeSure(this.tBUserID.Text, this.tBCardID.Text, this.tBCardCode.Text);
                }
            }
        }

        private unsafe void Charge_Load(object sender, EventArgs e)
        {
            // With LoginType 1, the MAC address fills both account boxes and they become
            // read-only, so the two boxes always match. MacID is fetched only once and reused
            // after that.
            if (Module1.LoginType == 1)
            {
                if (Module1.MacID == null)
                {
                    Module1.MacID = Module1.GetMACAddressStr();
                }
                // Reads a null-terminated 8-bit string from the MacID pointer.
                string macAddress = new string(Module1.MacID);
                this.label12.Text = "对您的这台计算机充值：";
                this.tBUserID.Text = macAddress;
                this.tBUserIDS.Text = macAddress;
                this.tBUserID.ReadOnly = true;
                this.tBUserIDS.ReadOnly = true;
            }
            else
            {
                this.label12.Text = "对您的游戏帐号充值：";
                this.tBUserID.ReadOnly = false;
                this.tBUserIDS.ReadOnly = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the base form even if the components throw. A return
                // inside try still runs finally, so base.Dispose(false) is reached only when
                // disposing is false.
                try
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }

        /// <summary>
        /// Sets up the layout, masks the card password with '*', keeps the form on top, and wires
        /// the Load and Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(Charge));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.tBCardID = new TextBox();
            this.tBCardCode = new TextBox();
            this.tBUserID = new TextBox();
            this.tBUserIDS = new TextBox();
            this.bnReCharge = new Button();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.bnRet = new Button();
            this.label9 = new Label();
            this.label10 = new Label();
            this.label11 = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this.label14 = new Label();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0x47, 0x25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x35, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "充值卡号";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0x47, 0x49);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x41, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "充值卡密码";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0x47, 0x6d);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x35, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "充值帐号";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(0x47, 0x91);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x4d, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "充值帐号确认";
            this.tBCardID.Location = new Point(0x9e, 0x22);
            this.tBCardID.Name = "tBCardID";
            this.tBCardID.Size = new Size(240, 0x15);
            this.tBCardID.TabIndex = 4;
            this.tBCardCode.Location = new Point(0x9e, 0x46);
            this.tBCardCode.Name = "tBCardCode";
            this.tBCardCode.PasswordChar = '*';
            this.tBCardCode.Size = new Size(240, 0x15);
            this.tBCardCode.TabIndex = 5;
            this.tBUserID.Location = new Point(0x9e, 0x6d);
            this.tBUserID.Name = "tBUserID";
            this.tBUserID.Size = new Size(240, 0x15);
            this.tBUserID.TabIndex = 6;
            this.tBUserIDS.Location = new Point(0x9e, 0x8e);
            this.tBUserIDS.Name = "tBUserIDS";
            this.tBUserIDS.Size = new Size(240, 0x15);
            this.tBUserIDS.TabIndex = 7;
            this.bnReCharge.Location = new Point(0x184, 0xab);
            this.bnReCharge.Name = "bnReCharge";
            this.bnReCharge.Size = new Size(0x42, 0x17);
            this.bnReCharge.TabIndex = 8;
            this.bnReCharge.Text = "充值";
            this.bnReCharge.UseVisualStyleBackColor = true;
            this.bnReCharge.Click += new EventHandler(this.bnReCharge_Click);
            this.label5.AutoSize = true;
            this.label5.Location = new Point(0x194, 0x25);
            this.label5.Name = "label5";
            this.label5.Size = new Size(11, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "*";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(0x194, 0x49);
            this.label6.Name = "label6";
            this.label6.Size = new Size(11, 12);
            this.label6.TabIndex = 10;
            this.label6.Text = "*";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(0x194, 0x70);
            this.label7.Name = "label7";
            this.label7.Size = new Size(11, 12);
            this.label7.TabIndex = 11;
            this.label7.Text = "*";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(0x194, 0x91);
            this.label8.Name = "label8";
            this.label8.Size = new Size(11, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "*";
            this.bnRet.Location = new Point(0x184, 0xde);
            this.bnRet.Name = "bnRet";
            this.bnRet.Size = new Size(0x42, 0x23);
            this.bnRet.TabIndex = 13;
            this.bnRet.Text = "充值结束";
            this.bnRet.UseVisualStyleBackColor = true;
            this.bnRet.Click += new EventHandler(this.bnRet_Click);
            this.label9.AutoSize = true;
            this.label9.ForeColor = SystemColors.ActiveCaption;
            this.label9.Location = new Point(0x18, 0xb0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(233, 12);
            this.label9.TabIndex = 14;
            this.label9.Text = "正确输入卡号、密码和要充值的游戏帐号；";
            this.label10.AutoSize = true;
            this.label10.ForeColor = SystemColors.ActiveCaption;
            this.label10.Location = new Point(0x19, 0xbc);
            this.label10.Name = "label10";
            this.label10.Size = new Size(0x13d, 12);
            this.label10.TabIndex = 15;
            this.label10.Text = "为了正确充值于您的游戏帐号，请重复输入一次游戏帐号；";
            this.label11.AutoSize = true;
            this.label11.ForeColor = SystemColors.ActiveCaption;
            this.label11.Location = new Point(0x19, 200);
            this.label11.Name = "label11";
            this.label11.Size = new Size(0xf5, 12);
            this.label11.TabIndex = 0x10;
            this.label11.Text = "检查输入内容正确无误，按“充值”钮充值。";
            this.label12.AutoSize = true;
            this.label12.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label12.ForeColor = SystemColors.Desktop;
            this.label12.Location = new Point(0x18, 9);
            this.label12.Name = "label12";
            this.label12.Size = new Size(0x93, 14);
            this.label12.TabIndex = 0x11;
            this.label12.Text = "对您的游戏帐号充值：";
            this.label13.AutoSize = true;
            this.label13.ForeColor = SystemColors.ActiveCaption;
            this.label13.Location = new Point(0x19, 0xdd);
            this.label13.Name = "label13";
            this.label13.Size = new Size(0x3b, 12);
            this.label13.TabIndex = 0x12;
            this.label13.Text = "特别注意:";
            this.label14.AutoSize = true;
            this.label14.ForeColor = SystemColors.ActiveCaption;
            this.label14.Location = new Point(0x18, 0xe9);
            this.label14.Name = "label14";
            this.label14.Size = new Size(0x16d, 12);
            this.label14.TabIndex = 0x13;
            this.label14.Text = "当单角色改变为2角色时，原有剩余时间将折3/5；新充值时间累加。";
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(0x1d2, 0x10a);
            base.Controls.Add(this.label14);
            base.Controls.Add(this.label13);
            base.Controls.Add(this.label12);
            base.Controls.Add(this.label11);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.bnRet);
            base.Controls.Add(this.label8);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.bnReCharge);
            base.Controls.Add(this.tBUserIDS);
            base.Controls.Add(this.tBUserID);
            base.Controls.Add(this.tBCardCode);
            base.Controls.Add(this.tBCardID);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.Name = "Charge";
            this.Text = "帐号冲值";
            base.TopMost = true;
            base.Load += new EventHandler(this.Charge_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
