/*
 * Calls the password rules directly, with no phone, checking fixed digests and the lengths and
 * character sets of the outputs.
 */
using System;
using System.Linq;
using System.Text;
using password_cal_mobile;
using Xunit;

namespace password_wp.Tests
{
    // The rules under the app: MD5Core, Password_cal's shapes and the pinyin initials.
    public class RuleTests
    {
        [Theory]
        [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData("message digest", "f96b697d7cb7938d525a2f31aaf161d0")]
        [InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "57edf4a22be3c955ac49da2e2107b67a")]
        public void MD5Core_matches_RFC_1321(string text, string digest)
        {
            // GetHash's bytes are written as lowercase hex to compare with the expected digests.
            Assert.Equal(digest, Convert.ToHexStringLower(MD5Core.GetHash(Encoding.ASCII.GetBytes(text))));
        }

        [Fact]
        public void Password_cal_shapes()
        {
            Password_cal_Im im = new Password_cal { Id = "me", Name = "谷歌", Password = "secret" };
            string[] parts = im.password_DAT().Split('&');
            // With Custom unset, the result is four passwords joined by '&', 16, 8, 6 and 6
            // characters long; the third is digits only, and all are lowercase letters or digits.
            Assert.Equal(new[] { 16, 8, 6, 6 }, parts.Select(p => p.Length));
            Assert.True(parts[2].All(char.IsDigit));
            Assert.True(string.Concat(parts).All(c => char.IsDigit(c) || c >= 'a' && c <= 'z'));
            foreach (int length in new[] { 12, 16, 20 })
            {
                im.Custom = length.ToString();
                // A numeric Custom gives a single string of exactly that many characters.
                Assert.Equal(length, im.password_DAT().Length);
            }
        }

        [Fact]
        public void Spell_code_gives_pinyin_initials_and_upper_case_otherwise()
        {
            Assert.Equal("GG", Chinese_firstchar.GetCharSpellCode("谷歌"));
            Assert.Equal("BDAZ", Chinese_firstchar.GetCharSpellCode("百度啊座"));
            Assert.Equal("GMAIL1", Chinese_firstchar.GetCharSpellCode("Gmail1"));
            // Latin text comes back upper-cased, and 亍 is returned as itself.
            Assert.Equal("亍", Chinese_firstchar.GetCharSpellCode("亍"));
        }
    }
}
