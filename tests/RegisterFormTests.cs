extern alias client;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using client::TALLENEX.Client;
using client::TALLENEX.Logic;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>
    /// The registration form against the refusing cloud: it opens from the main window, the
    /// device stays unregistered, and its own checks stop a submit before the cloud is asked.
    /// </summary>
    [Collection("stand-ins")]
    public class RegisterFormTests : IDisposable
    {
        private readonly StandIns s;

        public RegisterFormTests(StandIns standIns)
        {
            s = standIns;
            s.Keep();
        }

        public void Dispose()
        {
            s.PutBack();
        }

        /// <summary>Clicks the main window's registration picture; its ShowDialog keeps the click running.</summary>
        private RegisterForm Open(string cloudAnswer)
        {
            Close();
            s.RegisterAnswer = cloudAnswer;
            // BeginInvoke, not Invoke: the click does not return while the dialog is open, so a
            // blocking call would hang here.
            s.Client.BeginInvoke(new Action(() => StandIns.Call(s.Client, "pictureBox6_Click", null, EventArgs.Empty)));
            RegisterForm form = null;
            // OpenForms is read on the UI thread; after 30 seconds the wait gives up and null is
            // returned.
            StandIns.WaitFor(() => (form = s.OnClient(() => Application.OpenForms.OfType<RegisterForm>().FirstOrDefault())) != null, 30);
            return form;
        }

        /// <summary>Closes the open registration forms, the newest first (also those a failed test left).</summary>
        private void Close()
        {
            // ToList copies first, because closing a form removes it from OpenForms while the loop
            // walks it.
            s.OnClient(() => { foreach (var f in Application.OpenForms.OfType<RegisterForm>().Reverse().ToList()) f.Close(); return true; });
            StandIns.WaitFor(() => s.OnClient(() => !Application.OpenForms.OfType<RegisterForm>().Any()), 10);
            // The next Open or test starts from the refusal again.
            s.RegisterAnswer = StandIns.Refusal;
        }

        /// <summary>Waits for the client's next message box, closes it and returns its text.</summary>
        private string Answer()
        {
            string text = null;
            StandIns.WaitFor(() => (text = s.OnClient(() =>
            {
                // The box is matched by type name and its text read from the private msgbox_text
                // field; setting DialogResult ends its modal loop.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return null;
                box.DialogResult = DialogResult.OK;
                return (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            })) != null, 20);
            return text;
        }

        /// <summary>Types the given "field=text" values, presses the button and returns the message it gives.</summary>
        private string Press(RegisterForm form, string button, params string[] texts)
        {
            form.BeginInvoke(new Action(() =>
            {
                // Each text is "name=value"; an empty value clears the field.
                foreach (var t in texts) form.Controls[t.Split('=')[0]].Text = t.Split('=')[1];
                ((Button)form.Controls[button]).PerformClick();
            }));
            return Answer();
        }

        [Fact]
        public void Form_opens_from_the_main_window_with_the_missing_answer_or_the_refusal_and_registration_stays_refused()
        {
            var form = Open("");
            Assert.Equal("服务器连接失败, 请检查网络", Answer());
            Close();

            form = Open(StandIns.Refusal);
            Assert.True(s.OnClient(() => form.Visible && form.Controls["btn_submit"].Visible && form.Controls["btn_sendyzm"].Visible && form.Controls["text_cusname"].Enabled));
            Assert.Equal("到 期 日 期", s.OnClient(() => form.Controls["label_enddate"].Text));
            Close();
            // The refusal must leave neither the client at RegisterState 1 nor the stored CusInfo
            // at State 10.
            Assert.NotEqual(1, s.Client.RegisterState);
            Assert.NotEqual(10, LiteDbHelper.GetCusInfo().State);
        }

        [Fact]
        public void Submit_wants_company_name_contact_and_phone()
        {
            var form = Open(StandIns.Refusal);
            Assert.Equal("公司名称必填", Press(form, "btn_submit", "text_cusname=", "text_linker=", "text_tel="));
            // Earlier values stay in the fields, so each press fills one more field and the next
            // required one is reported.
            Assert.Equal("联系人必填", Press(form, "btn_submit", "text_cusname=Test Co"));
            Assert.Equal("联系电话必填", Press(form, "btn_submit", "text_linker=Zhang"));
            Close();
        }

        [Fact]
        public void Send_code_wants_a_mobile_number_and_shows_that_the_cloud_sent_no_code()
        {
            var form = Open(StandIns.Refusal);
            Assert.Equal("手机号码格式不正确", Press(form, "btn_sendyzm", "text_tel=12345"));
            Assert.Equal("短信未发送:本地云端替身不发送短信", Press(form, "btn_sendyzm", "text_tel=13800138000"));
            // The send button is enabled again after the cloud's answer.
            Assert.True(s.OnClient(() => form.Controls["btn_sendyzm"].Enabled));
            Close();
        }

        [Fact]
        public void Submit_wants_the_code_sent_or_for_a_known_customer_the_same_phone()
        {
            var form = Open(StandIns.Refusal);
            Assert.Equal("验证码不能为空", Press(form, "btn_submit", "text_cusname=Test Co", "text_linker=Zhang", "text_tel=13800138000", "text_yzm="));
            // No code was sent, so any code is refused.
            Assert.Equal("验证码不正确", Press(form, "btn_submit", "text_yzm=1234"));
            Close();

            var cus = LiteDbHelper.GetCusInfo();
            // A stored CuId and phone open the form as a known customer with that phone filled in;
            // a different phone must be refused.
            cus.CuId = 1;
            cus.Tel = "13800138000";
            LiteDbHelper.SaveCusInfo(cus);
            form = Open(StandIns.Refusal);
            Assert.Equal("13800138000", s.OnClient(() => form.Controls["text_tel"].Text));
            Assert.Equal("手机号码已更改或和验证码不匹配", Press(form, "btn_submit", "text_cusname=Test Co", "text_linker=Zhang", "text_tel=13900139000"));
            Close();
            // None of these submits may reach the cloud's registration call; the lock is needed
            // because the listener thread adds to CloudCalls.
            lock (s.CloudCalls) Assert.DoesNotContain("RegisterTALLENEX", s.CloudCalls);
        }
    }
}
