using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace ZalsaRix
{
    /// <summary>
    /// Talks to the account and payment servers and keeps the account state in PlayerPrefs
    /// ("FibT_*"). Statuses are stored only from an accepted server answer, and every stored value
    /// is signed so that a value changed by hand makes the offline sign fail.
    /// </summary>
    public static class FreemiumTalkingScript
    {
        public static string appName = string.Empty;
        public static string serverName = string.Empty;
        public static string payServerName = string.Empty;
        public static string lastError = string.Empty;

        const string PaidKey = "FibT_paid";
        const string SignKey = "FibT_sign";

        /// <summary>Hours since the epoch that ZalsaRix2 uses for "FibT_memberTtl".</summary>
        static int NowHours()
        {
            DateTime epochStart = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            return (int)(DateTime.UtcNow - epochStart).TotalHours;
        }

        public static bool CheckIsPaid()
        {
            return CheckOfflineSign() && PlayerPrefs.GetString(PaidKey, string.Empty) == "1";
        }

        /// <summary>
        /// A member has the "member" status and a membership end that has not passed.
        /// </summary>
        public static bool CheckIsMember()
        {
            if (!CheckOfflineSign() || PlayerPrefs.GetString("FibT_fgcStatus", string.Empty) != "member")
            {
                return false;
            }
            int end;
            if (!int.TryParse(PlayerPrefs.GetString("FibT_memberTtl", string.Empty), out end))
            {
                return false;
            }
            return NowHours() <= end;
        }

        /// <summary>
        /// The trial has ended when no tries are left, or when the stored values fail their sign.
        /// </summary>
        public static bool IsTrialEnd()
        {
            if (!CheckOfflineSign())
            {
                return true;
            }
            return TriDecode(PlayerPrefs.GetInt("FibT_tri", TriCode(0))) <= 0;
        }

        /// <summary>The stored form of a tries count; TriDecode reverses it.</summary>
        public static int TriCode(int tries)
        {
            return (tries + 17) * 31;
        }

        /// <summary>A value that no count encodes to reads as no tries.</summary>
        public static int TriDecode(int code)
        {
            if (code % 31 != 0 || code / 31 - 17 < 0)
            {
                return 0;
            }
            return code / 31 - 17;
        }

        static string SignedValues()
        {
            return PlayerPrefs.GetString("FibT_keyT", string.Empty) + "|"
                + PlayerPrefs.GetString("FibT_version", string.Empty) + "|"
                + PlayerPrefs.GetString("FibT_acc", string.Empty) + "|"
                + PlayerPrefs.GetString("FibT_fgcStatus", string.Empty) + "|"
                + PlayerPrefs.GetString("FibT_memberTtl", string.Empty) + "|"
                + PlayerPrefs.GetInt("FibT_tri", TriCode(0)) + "|"
                + PlayerPrefs.GetString(PaidKey, string.Empty);
        }

        static string SignSecret()
        {
            return SystemInfo.deviceUniqueIdentifier + appName;
        }

        /// <summary>
        /// Signs the stored values again after a change the game itself makes: fewer tries or an
        /// ended membership. Any other change, or values that were never signed, stays unsigned,
        /// so a value changed by hand cannot be signed over.
        /// </summary>
        public static void SetOfflineSign()
        {
            string signed = SignedValuesOfSign();
            if (signed == null)
            {
                return;
            }
            string[] before = signed.Split('|');
            string[] now = SignedValues().Split('|');
            for (int i = 0; i < now.Length; i++)
            {
                bool allowed = now[i] == before[i]
                    || ((i == 3 || i == 4) && now[i] == string.Empty)
                    || (i == 5 && TriDecode(int.Parse(now[i])) <= TriDecode(int.Parse(before[i])));
                if (!allowed)
                {
                    return;
                }
            }
            Sign();
        }

        static void Sign()
        {
            PlayerPrefs.SetString(SignKey, KeyChainCrypto.Crypt(SignedValues(), SignSecret()));
            PlayerPrefs.Save();
        }

        /// <summary>The values the stored sign was made from, or null without a readable sign.</summary>
        static string SignedValuesOfSign()
        {
            string sign = PlayerPrefs.GetString(SignKey, string.Empty);
            if (sign == string.Empty)
            {
                return null;
            }
            try
            {
                string values = KeyChainCrypto.Decrypt(sign, SignSecret());
                return values.Split('|').Length == SignedValues().Split('|').Length ? values : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool CheckOfflineSign()
        {
            string sign = PlayerPrefs.GetString(SignKey, string.Empty);
            return sign != string.Empty && sign == KeyChainCrypto.Crypt(SignedValues(), SignSecret());
        }

        static WWWForm MakeForm()
        {
            WWWForm form = new WWWForm();
            form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
            form.AddField("application_name", appName);
            form.AddField("key", PlayerPrefs.GetString("FibT_keyT", string.Empty));
            return form;
        }

        /// <summary>Registers this device without an e-mail and receives its key.</summary>
        public static IEnumerator SignUpSilent()
        {
            return Post(serverName + "signup_silent", MakeForm());
        }

        public static IEnumerator _SendRegisterInfo(string email, string promo)
        {
            WWWForm form = MakeForm();
            form.AddField("email", email);
            form.AddField("promo", promo);
            return Post(serverName + "register", form);
        }

        public static IEnumerator CheckAccountActivation()
        {
            return Post(serverName + "check", MakeForm());
        }

        /// <summary>Sends a membership code.</summary>
        public static IEnumerator _Join(string code)
        {
            WWWForm form = MakeForm();
            form.AddField("code", code);
            return Post(serverName + "join", form);
        }

        public static IEnumerator SendAndroidInApp(string purchaseStr)
        {
            WWWForm form = MakeForm();
            form.AddField("receipt", purchaseStr);
            return Post(payServerName + "android", form);
        }

        public static IEnumerator SendIOSInApp(string purchaseStr)
        {
            WWWForm form = MakeForm();
            form.AddField("receipt", purchaseStr);
            return Post(payServerName + "ios", form);
        }

        /// <summary>
        /// Posts the form and waits for the answer. A failed request or a refused answer sets
        /// lastError and changes nothing; an accepted one ({"status":"ok", ...}) stores the values
        /// it holds and signs them.
        /// </summary>
        static IEnumerator Post(string url, WWWForm form)
        {
            lastError = string.Empty;
            WWW www = new WWW(url, form);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) && string.IsNullOrEmpty(www.text))
            {
                lastError = Localize("No connection to the server. Please, check your internet connection.");
                yield break;
            }
            JsonElement answer;
            if (!string.IsNullOrEmpty(www.error) || !TryReadAnswer(www.text, out answer))
            {
                lastError = Localize("The server refused the request.");
                yield break;
            }
            Store(answer);
        }

        static bool TryReadAnswer(string text, out JsonElement answer)
        {
            answer = default(JsonElement);
            try
            {
                JsonElement root = JsonDocument.Parse(text).RootElement;
                JsonElement status;
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("status", out status)
                    || status.ValueKind != JsonValueKind.String || status.GetString() != "ok")
                {
                    return false;
                }
                answer = root;
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        static void Store(JsonElement answer)
        {
            JsonElement value;
            if (answer.TryGetProperty("key", out value))
            {
                PlayerPrefs.SetString("FibT_keyT", value.ToString());
            }
            if (answer.TryGetProperty("acc", out value))
            {
                PlayerPrefs.SetString("FibT_acc", value.ToString());
            }
            if (answer.TryGetProperty("fgc_status", out value))
            {
                PlayerPrefs.SetString("FibT_fgcStatus", value.ToString());
            }
            if (answer.TryGetProperty("member_ttl", out value))
            {
                PlayerPrefs.SetString("FibT_memberTtl", value.ToString());
            }
            if (answer.TryGetProperty("tries", out value) && value.ValueKind == JsonValueKind.Number)
            {
                PlayerPrefs.SetInt("FibT_tri", TriCode(value.GetInt32()));
            }
            if (answer.TryGetProperty("paid", out value))
            {
                PlayerPrefs.SetString(PaidKey, value.ValueKind == JsonValueKind.True ? "1" : string.Empty);
            }
            PlayerPrefs.SetString("FibT_version", "2");
            Sign();
        }

        static string Localize(string text)
        {
            if (Localization.Instance == null)
            {
                return text;
            }
            return Localization.Instance.GetString("ZalsaRix", text);
        }
    }
}
