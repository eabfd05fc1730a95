/*
 * Turns text into one uppercase character per input character: GB2312 level-one hanzi become the
 * initial of their pinyin, found by placing their two-byte code between consecutive entries of
 * start, and everything else stays as its uppercase form.
 */
using System.Text;

namespace password_wp
{
    //取汉字拼音首字母：GB2312一级汉字按拼音排列，用各字母的起始区位码判断
    public static class Chinese_firstchar
    {
        //各字母第一个汉字的GB2312编码（没有I、U、V开头的拼音），最后一个是一级汉字的结尾
        static readonly int[] start = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        const string letter = "ABCDEFGHJKLMNOPQRSTWXYZ";

        //每个字：一级汉字返回拼音首字母（大写），其他字符返回其大写
        public static string GetCharSpellCode(string text)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding gb2312 = Encoding.GetEncoding("GB2312");
            StringBuilder code = new StringBuilder();
            foreach (char c in text)
            {
                byte[] b = gb2312.GetBytes(c.ToString());
                // One-byte encodings, such as ASCII or a character GB2312 lacks, give 0, which no
                // range holds; bytes B0 C5 give 0xB0C5, which lies in start[1]..start[2], so the
                // result is B.
                int area = b.Length == 2 ? b[0] * 256 + b[1] : 0;
                char first = char.ToUpper(c);
                for (int i = 0; i < letter.Length; i++)
                {
                    if (area >= start[i] && area < start[i + 1])
                    {
                        first = letter[i];
                    }
                }
                code.Append(first);
            }
            return code.ToString();
        }
    }
}
