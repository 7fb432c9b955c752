/*
 * Builds a redirect query URL from a fixed base and fixed parameters, plus locale, brand and cycle
 * values supplied through properties.
 */
using System.Security.Cryptography;
using Microsoft.Win32;

namespace KbdUtil
{
    public class Redirector
    {
        public const string redirectUrl = @"http://redirect.vendor.example/svs/rdr?";
        public const string connector = "&";
        public const string typeParam = "TYPE=4&";
        public const string partnerParam = "s=hpclub&";
        public const string touchPointParam = "tp=keyboard&";
        public const string platformParam = "pf=cndt&";
        public const string localeParam = "locale=";
        public const string brandParam = "bd=";
        public const string cycleParam = "c=";

        private string _locale;
        private string _brand;
        private string _cycle;

        private string _url;

        /// <summary>
        /// The getter returns the value with its key, so setting "en-us" reads back as
        /// "locale=en-us"; Brand and Cycle behave the same way.
        /// </summary>
        public string Locale
        {
            get { return localeParam + this._locale; }
            set { this._locale = value; }
        }

        public string Brand
        {
            get { return brandParam + this._brand; }
            set { this._brand = value; }
        }

        public string Cycle
        {
            get { return cycleParam + this._cycle; }
            set { this._cycle = value; }
        }

        public string Url
        {
            // Inserts the stored values without escaping. An unset value is null and concatenates
            // as empty, so with no Cycle set the URL ends in "c=".
            get { return redirectUrl + typeParam + partnerParam + touchPointParam + platformParam + localeParam + this._locale + connector + brandParam + this._brand + connector +  cycleParam + this._cycle;}
        }
    }
}
