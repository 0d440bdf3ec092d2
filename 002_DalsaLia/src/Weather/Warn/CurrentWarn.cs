/*
 * Carries one weather-warning snapshot: a long Ts, a station and time, and four groups of text
 * fields (Ann, Met, Pwn and Inf), each with its own time and body text. Met and Pwn add extra text
 * and an image field. Plain properties return what was set, while each *Html property derives a
 * display form on every read by replacing "\n" with "<br />".
 */
using System;

namespace DalsaLia.Weather.Warn
{
    public class CurrentWarn
    {
        /// <summary>
        /// Kept as a long, unlike every other field here, which is a string.
        /// </summary>
        private long _ts;
        private string _stn;
        private string _tm;
        private string _annTmFc;
        private string _annStr;
        private string _metTmFc;
        private string _metTmSeq;
        private string _metTmEf;
        private string _metStr;
        private string _metOther;
        private string _metImg;
        private string _pwnTmFc;
        private string _pwnStr;
        private string _pwnRem;
        private string _pwnImg;
        private string _infTmFc;
        private string _infStr;

        public long Ts
        {
            get { return _ts; }
            set { _ts = value; }
        }

        public string Stn
        {
            get { return _stn; }
            set { _stn = value; }
        }

        public string Tm
        {
            get { return _tm; }
            set { _tm = value; }
        }

        public string AnnTmFc
        {
            get { return _annTmFc; }
            set { _annTmFc = value; }
        }

        public string AnnStr
        {
            get { return _annStr; }
            set { _annStr = value; }
        }

        /// <summary>
        /// Calling Replace on an unset (null) field throws NullReferenceException, so every *Html
        /// property needs its source text set first. A "\r\n" pair keeps its "\r", and all other
        /// characters pass through unchanged.
        /// </summary>
        public string AnnStrHtml
        {
            get { return _annStr.Replace("\n", "<br />"); }
        }

        public string MetTmFc
        {
            get { return _metTmFc; }
            set { _metTmFc = value; }
        }

        public string MetTmSeq
        {
            get { return _metTmSeq; }
            set { _metTmSeq = value; }
        }

        public string MetTmEf
        {
            get { return _metTmEf; }
            set { _metTmEf = value; }
        }

        public string MetStr
        {
            get { return _metStr; }
            set { _metStr = value; }
        }

        public string MetStrHtml
        {
            get { return _metStr.Replace("\n", "<br />"); }
        }

        public string MetOther
        {
            get { return _metOther; }
            set { _metOther = value; }
        }

        public string MetOtherHtml
        {
            get { return _metOther.Replace("\n", "<br />"); }
        }

        public string MetImg
        {
            get { return _metImg; }
            set { _metImg = value; }
        }

        public string PwnTmFc
        {
            get { return _pwnTmFc; }
            set { _pwnTmFc = value; }
        }

        public string PwnStr
        {
            get { return _pwnStr; }
            set { _pwnStr = value; }
        }

        public string PwnStrHtml
        {
            get { return _pwnStr.Replace("\n", "<br />"); }
        }

        public string PwnRem
        {
            get { return _pwnRem; }
            set { _pwnRem = value; }
        }

        /// <summary>
        /// PwnRem and MetOther get Html forms like the main texts, while MetImg and PwnImg are only
        /// ever returned as set.
        /// </summary>
        public string PwnRemHtml
        {
            get { return _pwnRem.Replace("\n", "<br />"); }
        }

        public string PwnImg
        {
            get { return _pwnImg; }
            set { _pwnImg = value; }
        }

        public string InfTmFc
        {
            get { return _infTmFc; }
            set { _infTmFc = value; }
        }

        public string InfStr
        {
            get { return _infStr; }
            set { _infStr = value; }
        }

        public string InfStrHtml
        {
            get { return _infStr.Replace("\n", "<br />"); }
        }

    }
}
