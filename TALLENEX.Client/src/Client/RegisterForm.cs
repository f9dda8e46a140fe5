/*
 * Shows the customer's registration details, checks this device's status with the server, and
 * submits a registration. Loading fills the fields from the local record, posts the RSA-encrypted
 * MAC address, system key and timestamp, then shows or hides the controls according to the
 * returned state and saves the server's values. The send button requests a verification code and
 * starts a countdown; submit checks the fields and the code and then posts the registration. The
 * `mobile` and `yzm` fields carry the verified phone and the expected code from the send button
 * (or from loading) to submit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DSkin;
using DSkin.Forms;
using BRIVEVEL.Utility.WinForm.Library;
using DSkin.Controls;
using TALLENEX.Logic;
using BRIVEVEL.Utility.Library;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace TALLENEX.Client
{
    public partial class RegisterForm : DSkinForm
    {
        /// <summary>
        /// This is the phone number that `yzm` belongs to. Submit compares it with the typed phone
        /// when `yzm` holds the "10086" marker.
        /// </summary>
        private string mobile = "";
        /// <summary>
        /// This is either the code received from the server or the "10086" marker, which lets
        /// submit skip the code check.
        /// </summary>
        private string yzm = "";
        public RegisterForm()
        {
            InitializeComponent();
        }

        private void RegisterForm_Load(object sender, EventArgs e)
        {
            Init();
         }

        public void Init()
        {
            try
            {
             
                TALLENEX.Logic.CusInfo cus = LiteDbHelper.GetCusInfo();
                text_cusname.Text = cus.CusName;
                text_cusname.SelectionStart = text_cusname.Text.Length;
                text_linker.Text = cus.Linker;
                text_tel.Text = cus.Tel;
                label_ZYBSN.Text = cus.SN;
                System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
                string mac_ = CommonHelper.RsaEncrypt(WinServiceApiHelper.GetMacAddress());
                postValues.Add("mac", mac_);
                string sysid = CommonHelper.ReadCuKey();
                postValues.Add("sysid", CommonHelper.RsaEncrypt(sysid));
                string time = DateHelper.GetTimeStamp();
                postValues.Add("timestamp", CommonHelper.RsaEncrypt(time));
                string result = BRIVEVEL.Utility.Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "GetZYBSN", postValues, 30);
                Dictionary<string, object> resultObj = JsonHelper.JsonToObject<Dictionary<string, object>>(result);
                if (resultObj == null)
                {
                    MessageBox.Show("服务器连接失败, 请检查网络");
                    return;
                }
                // A stored customer id above zero sets the marker, so submit accepts this record's
                // phone without a new code as long as the phone is unchanged.
                if (cus.CuId>0)
                {
                    yzm = "10086";
                    mobile = cus.Tel;
                }
               
                // For state -1 or -2, the state is saved, data is shown as the end date and the
                // submit and code controls are hidden, but the three text boxes stay editable and
                // the other server details are not stored.
                if (resultObj["state"].ToString() == "-1"|| resultObj["state"].ToString() == "-2")
                {
                    cus.State =Convert.ToInt32(resultObj["state"]);
                    LiteDbHelper.SaveCusInfo(cus);
                    label_enddate.Text = "到 期 日 期  " + resultObj["data"];
                    btn_submit.Visible = false;
                    label_yzm.Visible = false;
                    text_yzm.Visible = false;
                    btn_sendyzm.Visible = false;
                    return;
                }
                else if (resultObj["state"].ToString() == "1")
                {
                    // For state 1, data is a nested object holding the customer's registration
                    // details.
                    Dictionary<string, object> jsonObj = resultObj["data"] as Dictionary<string, object>;
                    DateTime SoftEndDate = Convert.ToDateTime(jsonObj["SoftEndDate"]);
                    label_enddate.Text = "到 期 日 期  " + jsonObj["SoftEndDate"];
                    int tallenexState = Convert.ToInt32(jsonObj["State"]);
                    // Device state 0 leaves submit available. Any other state locks the three text
                    // boxes and hides submit and the code controls.
                    if (tallenexState == 0)
                    {
                        btn_submit.Visible = true;
                    }
                    else
                    {
                        text_cusname.Enabled = false;
                        text_linker.Enabled = false;
                        text_tel.Enabled = false;
                        btn_submit.Visible = false;
                        label_yzm.Visible = false;
                        text_yzm.Visible = false;
                        btn_sendyzm.Visible = false;
                    }
                    //注册返回值
                    cus.AllSize = Convert.ToInt32(jsonObj["TALLENEXSize"]);
                    cus.CusCode = jsonObj["CusCode"].ToString();
                    cus.CusName =jsonObj["CusName"].ToString();
                    cus.Linker= jsonObj["Linker"].ToString();
                    cus.SN = jsonObj["ZYBSN"].ToString();
                    cus.SoftEndTime = SoftEndDate;
                    cus.State = tallenexState;
                    cus.S_Id = jsonObj["S_Id"].ToString();
                    cus.Tel= jsonObj["Tel"].ToString();
                    // The server's name, contact and phone overwrite the local record, so the next
                    // load shows what the server holds.
                    LiteDbHelper.SaveCusInfo(cus);
                }
            }
            catch (Exception ex)
            {
                // A missing key or a failed conversion ends loading here and is only logged, which
                // can leave the form partly filled.
                Log.WriteLog("注册界面加载注册信息异常:"+ex.Message+","+ex.StackTrace, false);
            }
        }

        private void dSkinButton1_Click(object sender, EventArgs e)
        {
            //提交
            string cusname = text_cusname.Text.Trim();
            string linker= text_linker.Text.Trim();
            string tel= text_tel.Text.Trim();
            string _yzm = text_yzm.Text.Trim();
            if (string.IsNullOrEmpty(cusname))
            {
                MessageBox.Show("公司名称必填");
                return;
            }
            if (string.IsNullOrEmpty(linker))
            {
                MessageBox.Show("联系人必填");
                return;
            }
            if (string.IsNullOrEmpty(tel))
            {
                MessageBox.Show("联系电话必填");
                return;
            }
            // There are two paths. With the marker, the typed phone must equal the stored
            // `mobile`. Otherwise the typed code must equal `yzm`: after a reply of "code_1234",
            // typing "1234" passes.
            if (yzm == "10086")
            {
                if (string.IsNullOrEmpty(tel))
                {
                    MessageBox.Show("手机号码不能为空");
                    return;
                }
                else
                {
                    if (mobile!=tel)
                    {
                        MessageBox.Show("手机号码已更改或和验证码不匹配");
                        return;
                    }
                }
            }
            else {
                if (string.IsNullOrEmpty(_yzm))
                {
                    MessageBox.Show("验证码不能为空");
                    return;
                }
                else {
                    // If no code was ever sent, `yzm` is empty, so any non-empty input fails here.
                    if (_yzm != yzm)
                    {
                        MessageBox.Show("验证码不正确");
                        return;
                    }
                }
            }  
            string MacsStr = "";
            List<string> Macs = WinServiceApiHelper.GetMacAddress3();
            foreach (string macAddr in Macs)
            {
                // Each address is encrypted separately and followed by a comma. Two addresses give
                // "enc1,enc2,", and the trailing comma is cut off below.
                MacsStr = MacsStr +CommonHelper.RsaEncrypt( macAddr) + ",";
            }
            if (MacsStr == "")
            {
                MessageBox.Show("设备物理地址获取失败");
                return;
            }
            MacsStr = MacsStr.Substring(0, MacsStr.Length-1);

            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("macs", MacsStr);
            string mac = WinServiceApiHelper.GetMacAddress();
            postValues.Add("mac",CommonHelper.RsaEncrypt(mac));
            string sysid = CommonHelper.ReadCuKey();
            postValues.Add("sysid", CommonHelper.RsaEncrypt(sysid));
            // The customer code is sent empty, and the name, contact and phone are sent
            // unencrypted, while the MAC, system key and timestamp are encrypted.
            postValues.Add("cuscode", "");
            postValues.Add("cusname", cusname);
            postValues.Add("linker", linker);
            postValues.Add("tel", tel);

            string time = DateHelper.GetTimeStamp();
            postValues.Add("timestamp", CommonHelper.RsaEncrypt(time));
   
            string result = BRIVEVEL.Utility.Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "RegisterTALLENEX", postValues, 30);
            Dictionary<string, object> resultObj = JsonHelper.JsonToObject<Dictionary<string, object>>(result);
            if (resultObj == null)
            {
                MessageBox.Show("服务器连接异常,请检查网络");
                return;
            }
            else if (resultObj["state"].ToString() == "-1")
            {
                MessageBox.Show(resultObj["msg"].ToString());
                return;
            }
            else if (resultObj["state"].ToString() == "-3") {
                return;
            }
            else
            {
                Dictionary<string, object> jsonObj = resultObj["data"] as Dictionary<string, object>;
                CusInfo cus = LiteDbHelper.GetCusInfo();
                cus.AllSize = Convert.ToInt32(jsonObj["TALLENEXSize"]);
                cus.CuId = Convert.ToInt32(jsonObj["CuId"]);
                cus.CuOpenId = Convert.ToString(jsonObj["CuOpenId"]);
                cus.CusCode ="";
                cus.CusName = cusname;
                // When IsRegister is "1", LastSize is set to AllSize times 1024, so 5 gives 5120.
                // Otherwise the stored LastSize is kept.
                if (jsonObj["IsRegister"].ToString() == "1") {
                    cus.LastSize = cus.AllSize * 1024;
                }
                cus.Linker = linker;
                 cus.SN = jsonObj["ZYBSN"].ToString();
                cus.State = Convert.ToInt32(jsonObj["State"]);
                cus.SoftEndTime = Convert.ToDateTime(jsonObj["SoftEndDate"]);
                // S_Id is the local system key here, while loading stores the S_Id returned by the
                // server.
                cus.S_Id = sysid;
                cus.Tel = tel;
                LiteDbHelper.SaveCusInfo(cus);
                 
                label_ZYBSN.Text = cus.SN;
                label_enddate.Text = "到 期 日 期  " + jsonObj["SoftEndDate"];
                // Only state 10 locks the fields after submitting. The code controls stay visible.
                if (cus.State==10)
                {
                    text_cusname.Enabled = false;
                    text_linker.Enabled = false;
                    text_tel.Enabled = false;
                    btn_submit.Visible = false;
                }
                MessageBox.Show("提交成功");
            
            }
        }

        private void RegisterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void btn_sendyzm_Click(object sender, EventArgs e)
        {
            string _mobile = text_tel.Text.Trim();
            // Accepts 11 digits that start with 1 and have 3 to 9 as the second digit:
            // "13800000000" passes, "12800000000" fails.
            bool b =Regex.IsMatch(_mobile, @"^1[3456789]\d{9}$");
            if (!b)
            {
                MessageBox.Show("手机号码格式不正确");
                return;
            }
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("mobile", _mobile);
            string html= BRIVEVEL.Utility.Library.HttpHelper.HttpWebPost(CommonHelper.ServerApiHost + "SendShortMessage", postValues);
            // Four replies are handled. "10086" marks the phone as already verified, and "-2"
            // means sending failed. "code_" followed by four characters (nine in all) stores those
            // four as the expected code. Anything else is shown as an error.
            if (html== "10086")
            {
                yzm = "10086";
                mobile = _mobile;
                toolTip1.Show("该号码已验证,无需再次验证", text_yzm, 2000);
                return;
            }
            else if (html== "-2")
            {
                MessageBox.Show("验证码发送失败");
                return;
            }
            else if(html.StartsWith("code_")&&html.Length==9)
            { 
                mobile = _mobile;
                yzm =html.Substring(5);
            }
            else
            {
                MessageBox.Show(html);
                return;
            }           
            // The button stays disabled only when a code was stored. Every other reply returns
            // earlier and leaves it enabled.
            btn_sendyzm.Enabled = false;
               
             Task initTask = new Task(() =>
            {
                // The task counts from 119 down to 1, once per second, for about two minutes. It
                // writes through Invoke because it runs off the UI thread, and then restores the
                // button.
                int sec = 119;
                while (sec > 0)
                {
                    Thread.Sleep(1000);
                    this.Invoke(new Action(() =>
                    {
                        btn_sendyzm.Text = sec + "秒";
                    }));
                    sec--;
                }
                this.Invoke(new Action(() =>
                {
                    btn_sendyzm.Enabled = true;
                    btn_sendyzm.Text = "发送";
                }));
            });
            initTask.Start();
        }
    }
}
