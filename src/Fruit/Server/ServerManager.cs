/*
 * Talks to the game backend over HTTP. Each endpoint wrapper goes through the generic
 * PostDataAsync, which takes the request object and adds version, token and timestamp fields. It
 * signs the result with an MD5 digest, AES-encrypts it and posts it, then decrypts the reply and
 * parses it into a ServerResponse. Initialize must run first, because it creates ServerTime, whose
 * NowStamp stamps every POST. LoginAsync then gets a token if none is stored and loads user info
 * and config into PlayerDataManager. WeChat binding runs across Bind, SignAsync, OnAuthResult and
 * BindAsync, which pass their result back through shared static fields that WaitForBindFinish
 * polls.
 */
using Arrow;
using HWFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;
using static UnityEngine.Networking.UnityWebRequest;
namespace Fruit.Server
{
    public class ServerManager
    {
        /// <summary>
        /// Invoked with the call's withBlock flag just before each network send, so subscribers can
        /// tell blocking calls from background ones; onResponse is the matching callback after the
        /// send completes.
        /// </summary>
        public static Action<bool> onRequest;
        public static Action<bool> onResponse;
        /// <summary>
        /// Session token sent with every POST once set; empty means not logged in, which makes
        /// LoginAsync call the login endpoint first.
        /// </summary>
        static LocalStringProperty m_Token = new LocalStringProperty("token", string.Empty);
        public static LocalStringProperty Token => m_Token;

        const string AES_PASSWORD = "YOUR_32_BYTE_AES_KEY_PLACEHOLDER";

        /// <summary>
        /// Assigned only in Initialize; PostDataAsync reads NowStamp from it, so no request can be
        /// built before Initialize has run.
        /// </summary>
        public static SyncTime ServerTime { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static async UniTask<bool> Initialize()
        {
            bool isSyncServerTime = false;
            // Created before the time request below, because building that very request already
            // reads ServerTime.NowStamp for the "t" field.
            ServerTime = new SyncTime();
            ServerResponse<ServerTimeResponse> result;
            try
            {
                result = await PostDataAsync<ServerTimeResponse>("/api/current_time", withBlock: false);
                isSyncServerTime = true;
            }
            catch (Exception e)
            {
                UIToastPopup.Show("连接服务器失败，请检查网络连接");
                UnityEngine.Debug.Log(e);
                // Fallback when the server is unreachable: a fake response carrying the local
                // clock as a Unix timestamp, so the sync below still runs and later requests get a
                // usable "t".
                result = new ServerResponse<ServerTimeResponse>() { data = new ServerTimeResponse() };
                result.data.current_time = Utility.DateTimeToUnixTimeStamp(DateTime.Now);
                isSyncServerTime = false;
            }

            ServerTime.SyncServerTime(result.data);
            // True only if the server time request succeeded; the local-clock fallback returns
            // false.
            return isSyncServerTime;
        }


        /// <summary>
        /// Logs in by device id only when no token is stored, otherwise reuses the token and goes
        /// straight to GetUserInfo. Code 1001 and any other non-zero code leave userInfo null, so
        /// the method returns false. A ForbiddenException from PostDataAsync (server code 400) is
        /// not caught here and reaches the caller.
        /// </summary>
        public static async UniTask<bool> LoginAsync()
        {
            InfoResponse userInfo = null;
            if (string.IsNullOrEmpty(m_Token.Value))
            {
                LoginRequest loginRequest = new LoginRequest();
                loginRequest.device_id = Utility.GetDeviceId();
                Debug.LogWarning("=======deviceid" + loginRequest.device_id);
                ServerResponse<LoginResponse> loginResponse = await PostDataAsync<LoginResponse>("/api/user/login", loginRequest, withBlock: false);
                if (loginResponse == null)
                {
                    return false;
                }
                if (loginResponse.code == 0)
                {
                    // The token must be stored before GetUserInfo, since PostDataAsync adds it to
                    // the request body only when it is non-empty.
                    m_Token.Value = loginResponse.data.token;
                    Debug.LogWarning("======token received");
                    userInfo = await GetUserInfo();
                }
                else if (loginResponse.code == 1001)
                {
                    //Login fail
                    return false;
                }
            }
            else
            {
                userInfo = await GetUserInfo();
            }
            if (userInfo != null)
            {
                // The SDK user id is set only after a successful info fetch, from the uid the
                // server returned.
                ArrowSDK.INSTANCE.common.SetUserId(userInfo.user_info.uid.ToString());
            }
            return userInfo != null;
        }

        /// <summary>
        /// Fetches the user profile and, on code 0, also reloads the config. The profile data is
        /// returned even when the config fetch yields null; in that case InitConfig is simply
        /// skipped.
        /// </summary>
        public static async UniTask<InfoResponse> GetUserInfo()
        {
            Debug.LogWarning("=======deviceid  " + Utility.GetDeviceId());
            UserInfoRequest request = new UserInfoRequest();
            request.android_id = Utility.GetAndroidID();
            request.arrow_id = ArrowSDK.INSTANCE.stats.GetArrowId();
            ServerResponse<InfoResponse> response = await PostDataAsync<InfoResponse>("/api/info", request, withBlock: false);
            if (response == null)
            {
                return null;
            }
            if (response.code == 0)
            {
                PlayerDataManager.Instance.InitUserInfo(response.data);

                //重新获取配置
                FruitConfigResponse config = await GetConfig();
                if (config != null)
                {
                    PlayerDataManager.Instance.InitConfig(config);
                }
                return response.data;
            }
            return null;
        }

        /// <summary>
        /// Requests a withdrawal of the given sku. Codes 20201 to 20203 each show their own toast.
        /// Any other non-zero code returns null with no toast, so callers should treat null as
        /// failure without assuming the user was told why.
        /// </summary>
        public static async UniTask<ListResponse> Withdraw(int id)
        {
            WithdrawRequest withdrawRequest = new WithdrawRequest()
            {
                sku_id = id
            };
            ServerResponse<ListResponse> response = await PostDataAsync<ListResponse>("/api/red_packet/withdraw", withdrawRequest, withBlock: true);

            ListResponse listResponse = null;
            if (response.code == 0)
            {
                listResponse = response.data;
                UIToastPopup.Show("提现成功");
            }
            else if (response.code == 20201)
            {
                UIToastPopup.Show("未绑定微信");
            }
            else if (response.code == 20202)
            {
                UIToastPopup.Show("今日提现到达限额");
            }
            else if (response.code == 20203)
            {
                UIToastPopup.Show("检测到用户行为异常，提现失败");
            }

            return listResponse;
        }

        /// <summary>
        /// This and the wrappers below follow the same pattern: response data on code 0, null for
        /// any other code.
        /// </summary>
        public static async UniTask<FruitConfigResponse> GetConfig()
        {
            ServerResponse<FruitConfigResponse> response = await PostDataAsync<FruitConfigResponse>("/api/config", withBlock: true);
            if (response.code == 0)
            {
                return response.data;
            }
            return null;
        }

        public static async UniTask<SignInResponse> StartSignIn()
        {
            ServerResponse<SignInResponse> response = await PostDataAsync<SignInResponse>("/api/sign_in", withBlock: true);
            if (response.code == 0)
            {
                return response.data;
            }
            return null;
        }
        public static async UniTask<AddRedPacketProgressResponse> StartAddRedPacketProgress(RedPacketSourceType packetType, float progress)
        {
            // The enum is sent as its integer value, so the server sees the numeric source id.
            var request = new AddRedPacketProgressRequest() { add_progress = progress, source = (int)packetType };
            var response = await PostDataAsync<AddRedPacketProgressResponse>("/api/red_packet/add_progress", request, withBlock: true);
            if (response.code == 0)
            {
                return response.data;
            }
            return null;
        }

        public static async UniTask<ListResponse> GetList()
        {
            ServerResponse<ListResponse> response = await PostDataAsync<ListResponse>("/api/red_packet/list", withBlock: true);
            if (response.code == 0)
            {
                return response.data;
            }
            return null;
        }
        public static async UniTask PassLevel(int level)
        {
            PassLevelRequest request = new PassLevelRequest()
            {
                level = level
            };
            // The response is ignored; only a thrown ForbiddenException can signal a failure to
            // the caller.
            await PostDataAsync<EmptyResponse>("/api/game/pass_level", request, withBlock: true);
        }

        public static async UniTask<RewardVideoReponse> RewardVideoPost()
        {
            // Uses the default withBlock of false, unlike the other game calls, so subscribers to
            // onRequest see it as a background call.
            var response = await PostDataAsync<RewardVideoReponse>("/api/rv/stat");
            if (response.code == 0)
            {
                Debug.Log("rv上报成功");
                return response.data;
            }
            return null;
        }

        public static async UniTask<string> WXSignAsync()
        {
            var response = await PostDataAsync<SignResponse>("/api/user/wechat/sign", withBlock: true);
            return response.data.sign;
        }

        public static async UniTask<ServerResponse<BindResponse>> WXBindAysnc(string authCode)
        {
            BindRequest request = new BindRequest() { auth_code = authCode };
            return await PostDataAsync<BindResponse>("/api/user/wechat/bind", request, withBlock: true);
        }


        /// <summary>
        /// Re-entrancy guard for Bind. It is cleared on the failure path or through the public
        /// setter; after a successful bind it stays true until something sets it back.
        /// </summary>
        static bool _isWechatBinding = false;
        public static bool IsWechatBinding
        {
            set { _isWechatBinding = value; }
        }

        /// <summary>
        /// m_BindFinish and m_BindRes carry the result from the SDK auth callback chain back to the
        /// awaiting Bind call; both are reset at the start of each Bind.
        /// </summary>
        static bool m_BindFinish = false;
        static ServerResponse<BindResponse> m_BindRes = null;
        /// <summary>
        /// Runs the WeChat bind flow: get a sign from the server, hand it to the SDK auth, then
        /// wait until BindAsync or a failure path sets m_BindFinish. If the sign request fails or
        /// auth does not return status 200, m_BindRes stays null, the null-conditional check fails
        /// and the guard flag is cleared.
        /// </summary>
        public static async UniTask<BindResponse> Bind()
        {
            if (_isWechatBinding == true) return null;

            m_BindFinish = false;
            m_BindRes = null;
            _isWechatBinding = true;

            await SignAsync();
            ServerResponse<BindResponse> bindResponse = await WaitForBindFinish();
            if (bindResponse?.code == 0)
            {
                UnityEngine.Debug.Log("==========绑定成功");
                PlayerDataManager.Instance.UserInfo.avatar = bindResponse.data.avatar;
                PlayerDataManager.Instance.UserInfo.nick_name = bindResponse.data.nick_name;
                if (!IsBind)
                {
                    // When the server returns no avatar, a fixed non-empty string is stored so
                    // that IsBind reports true from then on.
                    PlayerDataManager.Instance.UserInfo.avatar = "123";
                }
                return bindResponse.data;
            }
            else
            {
                _isWechatBinding = false;
            }
            return null;
        }

        /// <summary>
        /// Polls m_BindFinish once per Update frame and returns whatever m_BindRes holds at that
        /// point, which is null on every failure path except a completed server reply.
        /// </summary>
        public static async UniTask<ServerResponse<BindResponse>> WaitForBindFinish()
        {
            await UniTask.WaitUntil(() =>
            {
                return m_BindFinish;
            }, PlayerLoopTiming.Update);
            return m_BindRes;
        }

        static async UniTask SignAsync()
        {
            try
            {
                string sign = await WXSignAsync();
                // The server sign arrives with escape sequences; Regex.Unescape turns them back
                // into literal characters before the string is passed to the SDK.
                sign = System.Text.RegularExpressions.Regex.Unescape(sign);
                // The handler is attached before authWechat is called so that a result raised
                // during the call is not missed; OnAuthResult detaches itself on its first
                // invocation.
                ArrowSDK.INSTANCE.auth.authResultCallback += OnAuthResult;
                ArrowSDK.INSTANCE.auth.authWechat(sign, "");
                ArrowSDK.INSTANCE.stats.MarkAsCashOutUser();
            }
            catch (System.Exception)
            {
                UIToastPopup.Show("请求签名失败请检查网络");
                // Ends the wait in WaitForBindFinish with m_BindRes still null, which Bind treats
                // as failure.
                m_BindFinish = true;
            }
        }



        static void OnAuthResult(AuthMessage message)
        {
            // Unsubscribing first means a later auth result from another flow cannot land in this
            // bind.
            ArrowSDK.INSTANCE.auth.authResultCallback -= OnAuthResult;
            if (message.status == 200)
            {
                // Fire-and-forget: BindAsync reports back only through m_BindRes and m_BindFinish,
                // not through this call.
                BindAsync(message.auth_code).Forget();
            }
            else
            {
                m_BindFinish = true;
            }
        }

        static async UniTask BindAsync(string authCode)
        {
            try
            {
                ServerResponse<BindResponse> response = await WXBindAysnc(authCode);
                if (response.code == 0)
                {
                    UIToastPopup.Show("绑定成功");

                    PlayerDataManager.Instance.UserInfo.avatar = response.data.avatar;
                    PlayerDataManager.Instance.UserInfo.nick_name = response.data.nick_name;
                    if (!IsBind)
                    {
                        PlayerDataManager.Instance.UserInfo.avatar = "123";
                    }
                }
                else if (response.code == 1010)
                {
                    UIToastPopup.Show("该账号已被绑定");
                }
                else if (response.code != 0)
                {
                    UIToastPopup.Show("账号绑定失败");
                }
                // The response is stored for every server code, not only 0, so Bind sees the
                // failing code too; on an exception it stays null.
                m_BindRes = response;
            }
            catch (System.Exception)
            {
                UIToastPopup.Show("绑定失败请检查网络");
            }
            finally
            {
                // Set in finally so WaitForBindFinish stops waiting whether the bind succeeded,
                // failed or threw.
                m_BindFinish = true;
            }
        }

        public static bool IsBind => !string.IsNullOrEmpty(PlayerDataManager.Instance.UserInfo.avatar);
        /// <summary>
        /// Sends the request with up to five attempts, stopping at the first that does not throw;
        /// if all five throw, responseText stays empty and parsing continues with it. When the
        /// reply has an encrypted data string, it is decrypted and spliced back in as raw JSON.
        /// Example: a reply whose data field holds ciphertext becomes {"code":0,"data":"_data_"}
        /// after re-serialising, and the quoted marker is then replaced by the decrypted object
        /// text, so data parses as an object of type T.
        /// </summary>
        public async static UniTask<ServerResponse<T>> PostDataAsync<T>(string api, object obj = null, bool withBlock = false)
        {
            string responseText = string.Empty;
            const int retryTimes = 5;
            for (int i = 0; i < retryTimes; i++)
            {
                try
                {
                    responseText = await PostDataAsync(api, obj, withBlock);
                    break;
                }
                catch (Exception) { }
            }

            ServerResponseEncrypt encrypt = new ServerResponseEncrypt();
            JsonUtility.FromJsonOverwrite(responseText, encrypt);
            if (encrypt.data != null)
            {
                string decryptData = AESUtils.AesDecrypt(encrypt.data, AES_PASSWORD);
                encrypt.data = "_data_";
                responseText = JsonUtility.ToJson(encrypt);
                responseText = responseText.Replace("\"_data_\"", decryptData);
            }

            var result = new ServerResponse<T>();
            //Unity JSONUTILITY 可能崩溃，try catch 掉
            try
            {
                // Parsing errors are logged and swallowed, leaving result at its defaults (code 0,
                // data null), which callers read as success.
                JsonUtility.FromJsonOverwrite(responseText, result);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
            // Server code 400 is turned into a ForbiddenException carrying the server message, so
            // it escapes every wrapper that does not catch.
            if (result.code == 400)
            {
                ForbiddenException forbiddenException = new ForbiddenException();
                forbiddenException.message = result.message;

                throw forbiddenException;
            }
            return result;
        }

        public static async UniTask<T> GetDataAsync<T>(string url, bool withBlock = true)
        {
            string text = await GetDataAsync(url, withBlock);
            // Unlike the POST path, this response is neither decrypted nor wrapped in
            // ServerResponse.
            return JsonUtility.FromJson<T>(text);
        }

        public static async UniTask<string> PostDataAsync(string api, object obj = null, bool withBlock = true)
        {
            const string domain = "https://api.game-backend.example/prod";
            // The GAME_SERVER_URL environment variable, when set, replaces the built-in base URL;
            // api is appended as a path, e.g. "/api/info".
            string url = (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? domain) + api;

            string objString = "{}";
            if (obj != null)
            {
                objString = JsonUtility.ToJson(obj);
            }

            // The request object's own fields come first in jo, then version and optional token
            // are appended, and this exact text is what both the MD5 sign and the encrypted params
            // are computed from.
            JObject jo = JObject.Parse(objString);

            //公共参数
            //version
            jo.Add(new JProperty("version", "1"));
            //token 
            if (!string.IsNullOrEmpty(m_Token.Value))
            {
                jo.Add(new JProperty("token", m_Token.Value));
                Debug.Log("=======m_Token.Value set");
            }

            //t
            long t = ServerTime.NowStamp;
            // t is kept out of jo and sent in the outer envelope, but it is still bound into the
            // sign by appending it after the secret.
            JProperty joT = new JProperty("t", t);

            //sign
            string sign = string.Empty;
            string password = "YOUR_SIGN_SECRET_PLACEHOLDER";

            using (MD5 md5Hash = MD5.Create())
            {
                // Digest input is the JObject's formatted text, then the secret, then the
                // timestamp; the server must rebuild the same string to verify it, so any change
                // to key order or formatting changes the sign.
                sign = GetMd5Hash(md5Hash, jo.ToString() + password + t);
            }
            // Outer envelope with three keys: t, sign, and params, which holds the AES-encrypted
            // body text.
            JObject jparams = JObject.Parse("{}");
            jparams.Add(joT);
            jparams.Add(new JProperty("sign", sign));

            string text = AESUtils.AesEncrypt(jo.ToString(), AES_PASSWORD);
            jparams.Add(new JProperty("params", text));
            return await PostRequestAsync(url, jparams, withBlock);
        }

        public static async UniTask<string> GetDataAsync(string url, bool withBlock = true)
        {
            return await GetRequestAsync(url, withBlock);
        }

        static async UniTask<string> GetRequestAsync(string url, bool withBlock = true)
        {
            var req = UnityWebRequest.Get(url);

            // Timeout is in seconds; on an HTTP or network error the request throws
            // OperationCanceledException after onResponse has been invoked.
            req.timeout = 5;
            onRequest?.Invoke(withBlock);

            await req.SendWebRequest();

            onResponse?.Invoke(withBlock);
            if (req.isHttpError || req.isNetworkError)
            {
                Debug.LogError(req.error);
                throw new OperationCanceledException("Request fail url =" + url);
            }
            return req.downloadHandler.text;
        }

        static async UniTask<string> PostRequestAsync(string url, JObject parameters, bool withBlock = true)
        {
            var req = new ArrowUnityWebRequest(url, UnityWebRequest.kHttpVerbPOST);
            // Encoding.Default is the platform default encoding; bodies with non-ASCII characters
            // depend on it matching what the server expects.
            req.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.Default.GetBytes(parameters.ToString()));
            req.downloadHandler = new DownloadHandlerBuffer();

            req.GetUnityWebRequest().SetRequestHeader("Content-Type", "application/json"); //指定需要的数据类型为application/json

            onRequest?.Invoke(withBlock);

            // A 3-second timeout applies to each of the five attempts made by the generic
            // PostDataAsync.
            req.timeout = 3;
            await req.SendWebRequest();
            onResponse?.Invoke(withBlock);
            // HTTP and network errors both throw, which is what makes the retry loop in
            // PostDataAsync try again.
            if (req.isHttpError)
            {
                Debug.LogError(req.GetUnityWebRequest().responseCode);
                throw new OperationCanceledException("Request fail url =" + url);
            }
            if (req.isNetworkError)
            {
                throw new OperationCanceledException(req.GetUnityWebRequest().error);
            }
            string text = string.Empty;
            try
            {
                text = req.downloadHandler.text;
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogWarning("result is empty");
            }

            return text;
        }

        /// <summary>
        /// Copies each top-level property into a form field as its string value and appends the
        /// given token under "digest".
        /// </summary>
        private static WWWForm CreateForm(JObject parameters, string secretToken)
        {
            WWWForm form = new WWWForm();
            foreach (var jp in parameters.Properties())
            {
                form.AddField(jp.Name, jp.Value.ToString());
            }
            form.AddField("digest", secretToken);
            return form;
        }

        /// <summary>
        /// Reverses the characters of the text, then passes the result to Utility.Base64Dncode.
        /// </summary>
        static string DncodeServerResponse(string text)
        {
            List<char> list = new List<char>(text.ToCharArray());
            list.Reverse();
            return Utility.Base64Dncode(string.Join(string.Empty, list));
        }

        /// <summary>
        /// Builds a digest from the property values in key order. Example: {"b":"2","a":"1"} is
        /// sorted to a, b, giving "12", then the fixed secret is appended and the whole string is
        /// MD5-hashed. Keys are compared with string.CompareTo, which is culture-aware.
        /// </summary>
        static string CreateToken(JObject para)
        {
            //获取json参数的key
            List<JProperty> kList = new List<JProperty>(para.Properties());

            //以字母顺序排序
            kList.Sort((JProperty a, JProperty b) =>
            {
                return a.Name.CompareTo(b.Name);
            });

            //组合所有参数的value
            StringBuilder vStrBuilder = new StringBuilder();
            for (int i = 0; i < kList.Count; i++)
            {
                vStrBuilder.Append(kList[i].Value);
            }
            string vStr = vStrBuilder.ToString() + "YOUR_TOKEN_SECRET_PLACEHOLDER";

            string vmd5Str = string.Empty;
            using (MD5 md5Hash = MD5.Create())
            {
                vmd5Str = GetMd5Hash(md5Hash, vStr);
            }

            return vmd5Str;
        }

        static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so a 16-byte MD5 digest
                // becomes a 32-character string.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        #region AES加密解密
        /// <summary>
        /// AES-CBC with PKCS7 padding. The key is the UTF-8 bytes of the key string, so it must
        /// encode to 16, 24 or 32 bytes. Each ciphertext is prefixed with its own random 16-byte IV
        /// and carried as URL-safe Base64 without padding.
        /// </summary>
        public class AESUtils
        {
            /// <summary>
            /// AES加密
            /// </summary>
            /// <param name="str"></param>
            /// <param name="key"></param>
            /// <returns></returns>
            public static string AesEncrypt(string str, string key)
            {
                // An empty or null input yields null rather than an encrypted empty string.
                if (string.IsNullOrEmpty(str)) return null;
                Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

                byte[] ivByte = new byte[16];

                //初始化向量为16位随机数，与密文拼接形成新的密文数组
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(ivByte);
                }

                RijndaelManaged rm = new RijndaelManaged
                {
                    Key = Encoding.UTF8.GetBytes(key),
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    IV = ivByte
                };
                System.Security.Cryptography.ICryptoTransform cTransform = rm.CreateEncryptor();
                // Example: 5 bytes of plaintext pad to one 16-byte block; with the 16-byte IV that
                // makes 32 bytes, which Base64-encodes to 44 characters, and 43 remain after the
                // trailing '=' is stripped.
                Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                byte[] returnBytes = new byte[ivByte.Length + resultArray.Length];

                //向返回数组添加ivByte
                System.Buffer.BlockCopy(ivByte, 0, returnBytes, 0, ivByte.Length);

                //向返回数组添加密文
                System.Buffer.BlockCopy(resultArray, 0, returnBytes, ivByte.Length, resultArray.Length);
                return ToBase64StringURLSafe(returnBytes);
            }

            /// <summary>  
            /// AES解密  
            /// </summary>  
            /// <param name="str">需解密字符串(密文)</param>  
            /// <param name="key">密钥,要求为32位</param>  
            /// <returns>解密后的字符串(明文)</returns>  
            public static string AesDecrypt(string str, string key)
            {
                if (string.IsNullOrEmpty(str)) return null;
                // Reverses ToBase64StringURLSafe; the first 16 bytes of the result are the IV
                // written by AesEncrypt.
                Byte[] toEncryptArray = FromBase64StringURLSafe(str);

                byte[] ivByte = new byte[16];

                 //截取ivByte
                 Buffer.BlockCopy(toEncryptArray, 0, ivByte, 0, ivByte.Length);

                RijndaelManaged rm = new RijndaelManaged
                {
                    Key = Encoding.UTF8.GetBytes(key),
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    IV = ivByte
                };

                // The remainder after the IV is the actual ciphertext; input shorter than 16 bytes
                // makes this length negative and fails here.
                byte[] data = new byte[toEncryptArray.Length - ivByte.Length];

                //截取真正加密的那一部分密文
                Buffer.BlockCopy(toEncryptArray, ivByte.Length, data, 0, data.Length);
                System.Security.Cryptography.ICryptoTransform cTransform = rm.CreateDecryptor();
                Byte[] resultArray = cTransform.TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(resultArray);
            }

            public static byte[] FromBase64StringURLSafe(string javaURLSafeString)
            {
                javaURLSafeString = javaURLSafeString.Replace("-", "+").Replace("_", "/");
                // Restores the stripped '=' padding: length times 3 mod 4 equals the number of '='
                // needed. Example: 43 characters gives 129 % 4 = 1, so one '=' is added; 42 gives
                // 126 % 4 = 2, so two are added.
                int mod = Encoding.ASCII.GetBytes(javaURLSafeString).Length * 3 % 4;
                if (mod != 0)
                {
                    javaURLSafeString = javaURLSafeString.PadRight(javaURLSafeString.Length + mod, '=');
                }
                return Convert.FromBase64String(javaURLSafeString);
            }

            public static string ToBase64StringURLSafe(byte[] bytes)
            {
                // Maps '+' to '-' and '/' to '_', and drops '=' padding, so the text can travel in
                // URLs; FromBase64StringURLSafe undoes all three.
                return Convert.ToBase64String(bytes, Base64FormattingOptions.None).Replace("+", "-").Replace("/", "_").Replace("=", "");
            }
        }
        #endregion
    }
}
