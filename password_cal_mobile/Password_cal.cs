/*
 * Derives a repeatable character string from three text inputs by hashing each one, mixing the
 * digests byte by byte, hashing the mix again and mapping the resulting 16 bytes to digits and
 * lowercase letters. Password_cal holds the inputs as properties, which must be set before
 * password_DAT is called. That method is an explicit implementation, so it can only be called
 * through the interface. Custom chooses the output shape: exactly "0" gives a fixed four-part
 * string, and any other number gives a string of that length. One char_select instance maps every
 * character, and its Select is overwritten before each mapping.
 */
using System;

using System.Text.RegularExpressions;
using System.Text;

namespace password_cal_mobile {
    public interface Password_cal_Im {
        string Id { get; set; }
        string Name { get; set; }
        string Password { get; set; }
        string Custom { get; set; }
        string password_DAT();
    }
    public class Password_cal : Password_cal_Im {
        private string id = "";
        /// <summary>
        /// Webサイトのアドレス(URL)などの入力欄
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        private string name = "";
        public string Name {
            get{
                return name;
            }
            set{
            
                name=value;
            }
        }
        private string password = "";
        public string Password {
            get{
                return password;
            }
            set{
                password = value;
            }
        }
        /// <summary>
        /// The default of "0" selects the fixed four-part format. The comparison is exact text, so
        /// "00" or " 0" take the numeric-length branch instead.
        /// </summary>
        private string custom = "0";
        public string Custom {
            get
            {
                return custom;
            }
            set
            {
                custom = value;
            }
        }

        string Password_cal_Im.password_DAT() {
//パスワードを計算するメソッド
          byte[] byte_Id   = Encoding.UTF8.GetBytes(Id);
          byte[] hash_byte_Id = MD5Core.GetHash(byte_Id);
            byte[] byte_Name = Encoding.UTF8.GetBytes(Name);
            byte[] hash_byte_Name = MD5Core.GetHash(byte_Name);
            byte[] byte_Password = Encoding.UTF8.GetBytes(Password);
            byte[] hash_byte_PassWord = MD5Core.GetHash(byte_Password);
            
            
            byte[] hash_data = new byte[16]; //パスワードの代わりに複合処理するbyteのデータ
            for (int i = 0; i < 16;i++ )
            {
                // Each output byte is the sum of the pairwise products of the three digest bytes
                // at that position, reduced mod 256. For example, bytes 2, 3 and 4 give 6+8+12 =
                // 26.
                hash_data[i] = System.Convert.ToByte((hash_byte_Id[i] * hash_byte_Name[i] + hash_byte_Id[i]* hash_byte_PassWord[i] + hash_byte_Name[i] * hash_byte_PassWord[i])%256);
            }
            byte[] hash_data_round1 = MD5Core.GetHash(hash_data);  //一次バイト配列のデータ
            char_select sel_data = new char_select();
            if (Custom == "0")
            {
                string First_pwd = "";
                string Second_pwd = "";
                string Last_pwd = "";
                string select_pwd = "";
                for (int i = 0; i < 16; i++)
                {
                    // Mod 45 keeps Select within 0–44, which sel_rule maps only to digits and the
                    // letters a–z.
                    sel_data.Select = hash_data_round1[i] % 45;
                    First_pwd += sel_data.sel_rule();
                }
                for (int j = 0; j < 8; j++)
                {
                    // Each character comes from the sum of one adjacent byte pair, so 16 bytes
                    // give 8 characters.
                    sel_data.Select = (hash_data_round1[j*2] + hash_data_round1[j*2+1]) % 45;

                    Second_pwd += sel_data.sel_rule();
                }
                for (int l = 0; l < 6; l++)
                {
                    // Each of the first six byte pairs is added to the fixed sum of bytes 12–15.
                    sel_data.Select = (hash_data_round1[l * 2] + hash_data_round1[l * 2 + 1] + hash_data_round1[12] + hash_data_round1[13] + hash_data_round1[14] + hash_data_round1[15]) % 45;
                    Last_pwd += sel_data.sel_rule();
                }
                for (int k = 0; k < 6; k++)
                {
                    // Mod 9 keeps Select below 19, so each of these six characters is a single
                    // digit from 0 to 8.
                    sel_data.Select =
                    (hash_data_round1[k * 2]
                        + hash_data_round1[k * 2 + 1]
                        + hash_data_round1[12]
                        + hash_data_round1[13]
                        + hash_data_round1[14]
                        + hash_data_round1[15]
                    ) % 9;
                    string rule = sel_data.sel_rule();

                    MatchCollection MatchCol = Regex.Matches(select_pwd, rule);//同じ値があったらその数だけもう一度

                    if (MatchCol.Count >= 2) //上記のMatchと同様の処理
                    {
                        for (int z = 0;; z++)
                        {
                            rule = (System.Convert.ToInt16(rule) * (select_pwd.Length + z) % 9).ToString();
                            if (rule != MatchCol[0].Value || rule == "0")
                            {
                                break;
                            }

                        }

                    }
                    select_pwd += sel_data.sel_rule();
                }

                // The result is always 39 characters: 16, 8, 6 and 6 characters with three "&"
                // separators between them.
                return First_pwd + "&" + Second_pwd + "&" + select_pwd + "&" + Last_pwd;//返り値
            }
            else
            {

                string ret = "";
                // ToInt16 throws on non-numeric text or values outside the Int16 range. Values of
                // zero or below, such as "00" or "-2", run no loop and return an empty string.
                if (System.Convert.ToInt16(Custom) <= 16)
                {
                    for (int i = 1; i <= System.Convert.ToInt16(Custom); i++)
                    {
                        int sum = hash_data_round1[i - 1];
                        // With Custom 4, character i adds byte i-1 to bytes 3 through 15.
                        for (int j = System.Convert.ToInt16(Custom); j <= 16; j++)
                        {
                            sum += hash_data_round1[j - 1];

                        }

                        sel_data.Select = sum % 45;
                        ret += sel_data.sel_rule();

                    }
                }
                else
                {
                    for (int i = 0; i < System.Convert.ToInt16(Custom); i++)
                    {
                        int exc = 0;
                        if (i < 16)
                        {
                            exc = hash_data_round1[i];
                        }
                        else
                        {

                            // Beyond the first 16 characters, each block of 16 multiplies every
                            // byte by the byte further right, wrapping around. The distance is the
                            // block number. For example, i=17 gives byte1*byte2 and i=33 gives
                            // byte1*byte3.
                            exc = hash_data_round1[i % 16] * hash_data_round1[((i % 16) + ((i - (i % 16)) / 16)) % 16];       //16より大きいものはすべて右向きにずらした16個を計算する
                        }
                     
                        sel_data.Select = exc % 45;
                        ret += sel_data.sel_rule();
                    }

                }

                return ret;
            }




        }
    }
    public class char_select
    {
        private int select;
        public int Select
        {
            get
            {
                return select;
            }
            set
            {
                select = value;
            }
        }
        /// <summary>
        /// Returns one character for the current Select value.
        /// </summary>
        public string sel_rule()
        {
            // The reduction is stored back into Select, so the property keeps the reduced value
            // after the call.
            Select %= 46;


            // Values 0–18 become digits, with 10–18 wrapping to 0–8. For example, 13 gives "3", so
            // the digits 0–8 are twice as likely as 9.
            if (Select < 19)
            {
                return (Select % 10).ToString();
            }
            else
            {

                // Values from 19 upward count from 'a': 19 gives 'a' and 44 gives 'z'.
                return System.Convert.ToChar((Select - 19) + 97).ToString();
            }



        }


    }

}
