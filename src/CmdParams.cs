/*
 * Turns a program's argument array into one ParamsTypeCode by matching only its first element,
 * case-insensitively, against a fixed set of slash switches; later elements are ignored. Callers
 * construct CmdParams with the array, call IsCmdParamsValide, and only then read ParamType,
 * because that call is the only place the code is set. Before that call, or when the array is
 * empty, ParamType still reads LANG, the default of the enum field.
 */
using System;

namespace KbdUtil
{
    /// <summary>
    /// Defines Parameters types for  launch kbd.exe
    /// </summary>
    public enum ParamsTypeCode
    {
        /// <summary>
        /// Being zero, LANG is what an unassigned ParamsTypeCode field holds.
        /// </summary>
        LANG = 0,
        IM,
        VISTAIM,
        MAX,        
        MIN,
        REC,
        MCE,
        ARWARNING,
        ARNAME,
        MUTE,        
        RECONFIG,        
        HELP,
        SEARCH,
        HPCLUB,
        EMAIL,
        INTERNET,
        CYCLE,
        KBDSTOP,
        /// <summary>
        /// Set for any first argument that matches no switch.
        /// </summary>
        UNKNOWN
    }


    /// <summary>
    /// The command line params. e.g. /im
    /// </summary>
    class CmdParams
    {
        /// <summary>
        /// Holds the caller's array reference, since assigning an array does not copy it, so
        /// changes to its elements before validation are seen.
        /// </summary>
        private string[] _cmdParams;
        private ParamsTypeCode _paramType;

        public ParamsTypeCode ParamType
        {
            get { return _paramType; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdParams"/> class.
        /// </summary>
        /// <param name="cmdParams">The commandline params.</param>
        public CmdParams(string[] cmdParams)
        {
            _cmdParams = cmdParams;            
        }

        /// <summary>
        /// Determines whether the commandline params is valide.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the commandline params is valide; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCmdParamsValide()
        {
            bool result = false;
            // An empty array returns false without touching _paramType, and a null array throws
            // here when Length is read.
            if (_cmdParams.Length == 0)
            {
                return result;
            }

            result = true;
            // ToUpper uses the current culture, so "/im" and "/Im" both match "/IM"; a null first
            // element throws.
            switch (_cmdParams[0].ToUpper())
            {
                case @"/LANG":
                    _paramType = ParamsTypeCode.LANG;
                    break;
                case @"/IM":
                    _paramType = ParamsTypeCode.IM;
                    break;
                case @"/MAX":
                    _paramType = ParamsTypeCode.MAX;
                    break;
                case @"/MIN":
                    _paramType = ParamsTypeCode.MIN;
                    break;
                case @"/REC":
                    _paramType = ParamsTypeCode.REC;
                    break;
                case @"/MCE":
                    _paramType = ParamsTypeCode.MCE;
                    break;
                // The switch text WARNING maps to ARWARNING.
                case @"/WARNING":
                    _paramType = ParamsTypeCode.ARWARNING;
                    break;
                case @"/ARNAME":
                    _paramType = ParamsTypeCode.ARNAME;
                    break;
                case @"/VISTAIM":
                    _paramType = ParamsTypeCode.VISTAIM;
                    break;
                case @"/MUTE":
                    _paramType = ParamsTypeCode.MUTE;
                    break;
                case @"/RECONFIG":
                    _paramType = ParamsTypeCode.RECONFIG;
                    break;
                case @"/HELP":
                    _paramType = ParamsTypeCode.HELP;
                    break;
                case @"/HPCLUB":
                    _paramType = ParamsTypeCode.HPCLUB;
                    break;
                case @"/EMAIL":
                    _paramType = ParamsTypeCode.EMAIL;
                    break;
                case @"/INTERNET":
                    _paramType = ParamsTypeCode.INTERNET;
                    break;
                case @"/SEARCH":
                    _paramType = ParamsTypeCode.SEARCH;
                    break;
                case @"/CYCLE":
                    _paramType = ParamsTypeCode.CYCLE;
                    break;
                case @"/KBDSTOP":
                    _paramType = ParamsTypeCode.KBDSTOP;
                    break;
                // Text without a leading slash, such as "IM", also lands here, setting UNKNOWN and
                // returning false.
                default:
                    _paramType = ParamsTypeCode.UNKNOWN;
                    result = false;
                    break;
            }
            return result;
        }
    }
}
