/*
 * Holds a warning notice and pulls a list of titles out of its text. Assigning Str both stores the
 * text and rebuilds TitleList, so TitleList stays null until Str is first set and cannot be
 * assigned directly.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DalsaLia.Weather.Warn
{
    public class CurrentWarnNotify
    {
        private long _ts;
        private string _now;
        private string _str;
        private string _img;
        private List<string> _titleList;
        private string _header;

        public long Ts
        {
            get { return _ts; }
            set { _ts = value; }
        }

        public string Now
        {
            get { return _now; }
            set { _now = value; }
        }

        public string Str
        {
            get { return _str; }
            set
            {
                _str = value;

                try
                {
                    List<string> list = new List<string>();
                    // Each match runs from an "o" to the last ":" on the same line, since .+ is
                    // greedy and does not cross newlines; Multiline only affects ^ and $, which
                    // the pattern does not use.
                    Regex r = new Regex("(o.+:)", RegexOptions.Multiline);
                    for (Match m = r.Match(_str); m.Success; m = m.NextMatch())
                    {
                        GroupCollection gc = m.Groups;
                        bool first = true;
                        foreach (Group g in gc)
                        {
                            // Group 0 is the whole match and is skipped; group 1 covers the same
                            // span, so each match adds one title.
                            if (first) first = false;
                            else
                            {
                                CaptureCollection cc = g.Captures;
                                for (int j = 0; j < cc.Count; j++)
                                {
                                    String val = cc[j].ToString();
                                    // Drops the leading "o" and trailing ":" but keeps spaces,
                                    // e.g. "o 강풍 :" gives " 강풍 ".
                                    list.Add(val.Substring(1, val.Length - 2));
                                }
                            }
                        }
                    }
                    _titleList = list;
                }
                catch (Exception e)
                {
                    // A null Str makes Regex.Match throw; the message goes to stderr, and
                    // TitleList keeps its previous value while Str already holds the new one.
                    Console.Error.WriteLine(e.Message);
                }
            }
        }

        public string Img
        {
            get { return _img; }
            set { _img = value; }
        }

        public List<string> TitleList
        {
            get { return _titleList; }
        }

        public string Header {
            get { return _header; }
        }

    }
}
