/*
 * Holds one name and value pair that WebUtility turns into a query string, a form body or an OAuth
 * parameter.
 */
using System.Runtime.CompilerServices;

namespace WTwitter.Model.Utility {
    /// <summary>
    /// リクエストパラメータの名前と値を保持する
    /// </summary>
    internal struct RequestParameter {
        public string Name;
        public string Value;
        public RequestParameter(string name, string value) {
            Name = name;
            Value = value;
        }
    }
}
