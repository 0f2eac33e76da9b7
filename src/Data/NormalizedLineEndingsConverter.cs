/*
 * Normalizes line endings to CRLF when converting from target to source, and passes source strings
 * through unchanged.
 */
using System;
using System.Text.RegularExpressions;
using AvalancheX.Data;

namespace BRATEREX.WebClient.Views.BELSADEX.Data {
    internal sealed class NormalizedLineEndingsConverter : DataConverterBase<NormalizedLineEndingsConverter, string, string> {
        /// <summary>
        /// Matches only a bare CR or a bare LF, so existing CRLF pairs are left alone; for example
        /// "a\nb\r\nc" becomes "a\r\nb\r\nc".
        /// </summary>
        private static Regex _incompleteLineEnding = new Regex(@"\r(?!\n)|(?<!\r)\n", RegexOptions.Compiled);
        public override string ConvertSource(string source) {
            return source;
        }
        public override string ConvertTarget(string target) {
            if (!string.IsNullOrEmpty(target)) {
                target = _incompleteLineEnding.Replace(target, "\r\n");
            }
            return target;
        }
    }
}
