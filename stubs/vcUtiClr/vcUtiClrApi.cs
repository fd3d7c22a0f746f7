// Stand-in for the device library vcUtiClr (vcUtiClr.vcUtiClrApi), which no registry here
// serves: only the members VCUtility calls, written from how it calls them. 32 channels, one
// per row of the device list; each speaks HTTP to its device: commands as
// GET /docmd?jdoc=[{"cmd":"login",...},{"cmd":...}], the firmware as a multipart POST to
// /isp/upload, the phonebook and the log from /phonebook and /log.
// vcUti_enabDbgMod(N) turns on the debug messages of channel N, written into
// vcUtiDbg<N>.txt in the folder given to vcUti_setDbgLocat.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace vcUtiClr
{
    public class vcUtiClrApi
    {
        private class Channel
        {
            public string Url = "";
            public string User = "";
            public string Session = "";
            public string ErrMsg = "";
            public string ModeName = "", SiteName = "", FWVersion = "", MACAddr = "";
            public float TransitFileStatus;
            public HttpWebRequest Transfer;
        }

        private const string Boundary = "----vcUtiClrBoundary";
        private Channel[] channels = new Channel[32];
        private readonly bool[] debugChannels = new bool[32];
        private string debugLocation;

        public void vcUti_init()
        {
            vcUti_resetMemory();
        }

        public void vcUti_destroy()
        {
            channels = new Channel[32];
        }

        public void vcUti_resetMemory()
        {
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = new Channel();
            }
        }

        // Forgets the channel's session; with abortTransfer, also breaks off its running transfer.
        public void vcUti_resetChannel(int ch, bool abortTransfer)
        {
            HttpWebRequest transfer = channels[ch].Transfer;
            if (abortTransfer && transfer != null)
            {
                transfer.Abort();
            }
            channels[ch] = new Channel();
        }

        public void vcUti_setDbgLocat(string location)
        {
            debugLocation = location;
        }

        public void vcUti_enabDbgMod(int ch)
        {
            debugChannels[ch] = true;
            Debug(ch, "debug messages on");
        }

        public bool vcUtipt_Login(int ch, string ip, int port, string user, string password)
        {
            Channel c = channels[ch];
            c.Url = "http://" + ip + ":" + port;
            c.User = user;
            c.Session = "";
            string answer = DoCmd(ch, "\"acccode\":\"" + JsonEscape(password) + "\"", "getinfo");
            if (c.ErrMsg != "")
            {
                return false;
            }
            c.Session = Field(answer, "session");
            c.ModeName = Field(answer, "model");
            c.SiteName = Field(answer, "sitename");
            c.FWVersion = Field(answer, "fwversion");
            c.MACAddr = Field(answer, "mac");
            return true;
        }

        public string vcUtipt_GetErrMsg(int ch) { return channels[ch].ErrMsg; }
        public string vcUtipt_getModeName(int ch) { return channels[ch].ModeName; }
        // As the device sends it, \uXXXX escapes and all.
        public string vcUtipt_getSiteName(int ch) { return channels[ch].SiteName; }
        public string vcUtipt_getFWVersion(int ch) { return channels[ch].FWVersion; }
        public string vcUtipt_getMACAddr(int ch) { return channels[ch].MACAddr; }
        public float vcUtipt_getTransitFileStatus(int ch) { return channels[ch].TransitFileStatus; }

        public bool vcUtipt_TestConnect(int ch)
        {
            Command(ch, "nop");
            return channels[ch].ErrMsg == "";
        }

        public bool vcUtipt_Logout(int ch)
        {
            Command(ch, "logout");
            channels[ch].Session = "";
            return channels[ch].ErrMsg == "";
        }

        public string vcUtipt_abortFwUpgrade(int ch)
        {
            return Command(ch, "abortisp");
        }

        // Sends the firmware file; returns the device's answer, or the error text.
        public string vcUtipt_fwUpgread(int ch, string path)
        {
            byte[] head = Encoding.UTF8.GetBytes("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"file-isp\"; filename=\"" +
                Path.GetFileName(path) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + Boundary + "--\r\n");
            return Transfer(ch, "/isp/upload", "POST", "multipart/form-data; boundary=" + Boundary, head, path, tail, null);
        }

        public string vcUtipt_importphoneBook(int ch, string file)
        {
            return Transfer(ch, "/phonebook", "POST", "text/xml", new byte[0], file, new byte[0], null);
        }

        public string vcUtipt_exportPhoneBook(int ch, string file)
        {
            return Transfer(ch, "/phonebook", "GET", null, null, null, null, file);
        }

        public string vcUtipt_exportLog(int ch, string file)
        {
            return Transfer(ch, "/log", "GET", null, null, null, null, file);
        }

        private string Command(int ch, string cmd)
        {
            return DoCmd(ch, "\"session\":\"" + channels[ch].Session + "\"", cmd);
        }

        // Sends [login, cmd] to /docmd; ErrMsg is left empty when the device answers OK to both.
        // Each request has a connection of its own: a device drops idle ones and reboots.
        private string DoCmd(int ch, string credential, string cmd)
        {
            Channel c = channels[ch];
            string jdoc = "[{\"cmd\":\"login\",\"device\":\"" + JsonEscape(c.User) + "\",\"version\":\"2.0\"," + credential + "},{\"cmd\":\"" + cmd + "\"}]";
            Debug(ch, "docmd " + cmd);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(c.Url + "/docmd?jdoc=" + Uri.EscapeDataString(jdoc));
                request.Timeout = 5000;
                request.KeepAlive = false;
                string answer;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    answer = reader.ReadToEnd();
                }
                Debug(ch, "answer " + answer);
                MatchCollection results = Regex.Matches(answer, "\"result\":\"((?:[^\"\\\\]|\\\\.)*)\"");
                c.ErrMsg = results.Count < 2 ? "No answer to " + cmd : "";
                foreach (Match m in results)
                {
                    if (m.Groups[1].Value != "OK")
                    {
                        c.ErrMsg = m.Groups[1].Value;
                        break;
                    }
                }
                return answer;
            }
            catch (Exception ex)
            {
                Debug(ch, "error " + ex.Message);
                c.ErrMsg = ex.Message;
                return ex.Message;
            }
        }

        // One HTTP transfer of the channel's session: sends head, the file and tail when given,
        // and saves the answer into saveTo when given, keeping TransitFileStatus up to date.
        private string Transfer(int ch, string path, string method, string contentType, byte[] head, string sendFile, byte[] tail, string saveTo)
        {
            Channel c = channels[ch];
            Debug(ch, method + " " + path);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(c.Url + path + "?session=" + c.Session);
                request.Method = method;
                request.KeepAlive = false;
                request.Timeout = System.Threading.Timeout.Infinite;
                request.ReadWriteTimeout = 60000;
                c.Transfer = request;
                c.TransitFileStatus = 0;
                if (sendFile != null)
                {
                    request.ContentType = contentType;
                    request.AllowWriteStreamBuffering = false;
                    request.ContentLength = head.Length + new FileInfo(sendFile).Length + tail.Length;
                    using (Stream body = request.GetRequestStream())
                    using (FileStream file = File.OpenRead(sendFile))
                    {
                        body.Write(head, 0, head.Length);
                        file.CopyTo(body);
                        body.Write(tail, 0, tail.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream answer = response.GetResponseStream())
                using (Stream target = saveTo != null ? (Stream)File.Create(saveTo) : new MemoryStream())
                {
                    byte[] buffer = new byte[8192];
                    long received = 0;
                    int n;
                    while ((n = answer.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, n);
                        received += n;
                        if (response.ContentLength > 0)
                        {
                            c.TransitFileStatus = (float)received / response.ContentLength;
                        }
                    }
                    c.TransitFileStatus = 1;
                    string result = saveTo != null ? "OK" : Encoding.UTF8.GetString(((MemoryStream)target).ToArray());
                    Debug(ch, "answer " + result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Debug(ch, "error " + ex.Message);
                return ex.Message;
            }
            finally
            {
                c.Transfer = null;
            }
        }

        private static string Field(string json, string name)
        {
            Match m = Regex.Match(json, "\"" + name + "\":\"((?:[^\"\\\\]|\\\\.)*)\"");
            return m.Success ? m.Groups[1].Value : "";
        }

        private static string JsonEscape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private void Debug(int ch, string message)
        {
            if (!debugChannels[ch] || debugLocation == null)
            {
                return;
            }
            lock (debugChannels)
            {
                Directory.CreateDirectory(debugLocation);
                File.AppendAllText(debugLocation + "vcUtiDbg" + ch + ".txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
