/*
 * Carries a title, which starts as "OK", and a list of detail strings, which starts empty rather
 * than null, so callers can add items directly.
 */
using System.Collections.Generic;

namespace DockLibrary
{
    public class Result
    {
        private string info;
        private List<string> detail;

        public string Title
        {
            get { return info; }
            set { this.info = value; }
        }

        public List<string> Detail
        {
            get { return detail; }
            set { this.detail = value; }
        }

        public Result()
        {
            this.Title = "OK";
            this.Detail = new List<string>();
        }
    }
}
