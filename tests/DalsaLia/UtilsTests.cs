/*
 * xUnit theories pin WeatherUtils' weather-text and code helpers and StringUtils' date parsers,
 * one input and expected result per InlineData row. The rows include what each helper gives for
 * null, empty or out-of-range input.
 */
using System;
using DalsaLia.Utils;
using Xunit;

namespace Tests.DalsaLia
{
    public class UtilsTests
    {
        /// <summary>
        /// Texts holding several weather words each expect a single code, so the helper must rank
        /// the words; null text gives DB01.
        /// </summary>
        [Theory]
        [InlineData("천둥번개 소나기 비", "DB14")]
        [InlineData("소나기 비 눈", "DB07")]
        [InlineData("흐리고 비 후 눈", "DB12")]
        [InlineData("눈 후 비", "DB13")]
        [InlineData("비 후 갬", "DB10")]
        [InlineData("흐리고 차차 비", "DB09")]
        [InlineData("구름많고 비", "DB08")]
        [InlineData("눈 후 갬", "DB19")]
        [InlineData("흐리고 차차 눈", "DB18")]
        [InlineData("구름많고 눈", "DB11")]
        [InlineData("흐림 후 맑음", "DB06")]
        [InlineData("안개 후 갬", "DB05")]
        [InlineData("흐림", "DB04")]
        [InlineData("구름많음", "DB03")]
        [InlineData("구름조금", "DB02")]
        [InlineData("안개", "DB15")]
        [InlineData("황사", "DB16")]
        [InlineData("박무", "DB17")]
        [InlineData(null, "DB01")]
        public void MakeIconCode_FollowsPrecedence(string wf, string expected)
        {
            Assert.Equal(expected, WeatherUtils.MakeIconCode(wf));
        }

        /// <summary>
        /// Each amount is checked on both scales. 0.1 is the lowest band, and anything below it or
        /// non-numeric gives "-". 20 lands in rain's 10~24 band but in snow's top band.
        /// </summary>
        [Theory]
        [InlineData("0.09", "-", "-")]
        [InlineData("0.1", "1mm미만", "1cm미만")]
        [InlineData("1", "1~4mm", "1~4cm")]
        [InlineData("5", "5~9mm", "5~9cm")]
        [InlineData("10", "10~24mm", "10~19cm")]
        [InlineData("20", "10~24mm", "20cm이상")]
        [InlineData("25", "25~49mm", "20cm이상")]
        [InlineData("50", "50mm이상", "20cm이상")]
        [InlineData("abc", "-", "-")]
        public void MakeR12KorAndS12Kor_BandsIncludeLowerEdge(string amount, string rain, string snow)
        {
            Assert.Equal(rain, WeatherUtils.MakeR12Kor(amount));
            Assert.Equal(snow, WeatherUtils.MakeS12Kor(amount));
        }

        /// <summary>
        /// Sky 5, precipitation 4 and a null sky all give DB00 instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("1", "0", "DB01")]
        [InlineData("4", "0", "DB04")]
        [InlineData("5", "0", "DB00")]
        [InlineData("4", "1", "DB08")]
        [InlineData("1", "2", "DB12")]
        [InlineData("1", "3", "DB11")]
        [InlineData("1", "4", "DB00")]
        [InlineData(null, "0", "DB00")]
        public void GetDFSWfCode_MapsSkyAndPty(string sky, string pty, string expected)
        {
            Assert.Equal(expected, WeatherUtils.GetDFSWfCode(sky, pty));
        }

        /// <summary>
        /// Input longer than three letters, empty or null gives "-".
        /// </summary>
        [Theory]
        [InlineData("NNE", "북북동")]
        [InlineData("WSW", "서남서")]
        [InlineData("NNWW", "-")]
        [InlineData("", "-")]
        [InlineData(null, "-")]
        public void GetWdEnToKor_TranslatesUpToThreeLetters(string wd, string expected)
        {
            Assert.Equal(expected, WeatherUtils.GetWdEnToKor(wd));
        }

        /// <summary>
        /// Twelve digits keep the minutes and ten digits read as the hour. Any other length, or an
        /// hour of 25, gives DateTime.MinValue, shown as 0001-01-01 00:00.
        /// </summary>
        [Theory]
        [InlineData("201206201430", "2012-06-20 14:30")]
        [InlineData("2012062014", "2012-06-20 14:00")]
        [InlineData("20120620", "0001-01-01 00:00")]
        [InlineData("2012062025", "0001-01-01 00:00")]
        [InlineData(null, "0001-01-01 00:00")]
        public void ParseTmfc_ReadsTwelveAndTenCharForms(string tmFc, string expected)
        {
            Assert.Equal(expected, StringUtils.ParseTmfc(tmFc).ToString("yyyy-MM-dd HH:mm"));
        }

        /// <summary>
        /// A date without its day, or null, also falls back to DateTime.MinValue.
        /// </summary>
        [Theory]
        [InlineData("2012-06-23", "2012-06-23")]
        [InlineData("2012-06", "0001-01-01")]
        [InlineData(null, "0001-01-01")]
        public void ParseWeekTmFc_ReadsDashedDate(string tmFc, string expected)
        {
            Assert.Equal(expected, StringUtils.ParseWeekTmFc(tmFc).ToString("yyyy-MM-dd"));
        }
    }
}
