/*
 * Turns command line tokens into a case-insensitive name-to-value map held in a StringDictionary,
 * filled once by the constructor and read through the indexer, Contains and Keys. A flag token
 * ("-", "--" or "/" prefix) opens a pending name, the next plain token becomes its value, and
 * "name=value" sets both at once. Replace can change entries afterwards, and ToString writes the
 * map back out as "--" tokens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Text;

namespace Velvotra.Starter
{
    /// <summary>
    /// Parses command line arguments.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// Parameter dictionary.
        /// </summary>
        private StringDictionary _parameters;

        /// <summary>
        /// Init the parser with a set of command line arguments.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public Arguments(string[] args)
        {
            // Initialize variables.
            _parameters = new StringDictionary();
            // The split points are a leading "--", "-" or "/" and any "=" sign, so "--out=a.txt"
            // splits into "", "out", "a.txt".
            var splitRegex = new Regex(@"^-{1,2}|^/|=", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Removes one optional quote from each end of a value, so "\"C:\\x\"" becomes C:\x.
            var removeHyphensRegex = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string currentParameter = null;

            // Go through every parameter.
            foreach (string arg in args)
            {
                // The limit of 3 keeps any further "=" inside the value: "--a=b=c" gives "", "a",
                // "b=c".
                string[] parts = splitRegex.Split(arg, 3);
                // A token without a leading "-", "--" or "/" is a value, even if it contains "=".
                if (parts[0].Length != 0)
                    parts = new string[] { arg };
                switch (parts.Length)
                {
                    // A plain token is kept only as the value of a pending name; with no pending
                    // name it is dropped.
                    case 1:
                        {
                            if (null != currentParameter)
                            {
                                // Found a value for the current parameter.
                                if (!_parameters.ContainsKey(currentParameter))
                                {
                                    // The first value for a name wins; a repeated name keeps its
                                    // earlier value.
                                    parts[0] = removeHyphensRegex.Replace(parts[0], "$1");
                                    _parameters.Add(currentParameter, parts[0]);
                                }
                                currentParameter = null;
                            }
                            break;
                        }
                    // A bare flag such as "-v" becomes the pending name, and a flag still pending
                    // without a value is stored with an empty string.
                    case 2:
                        {
                            if (currentParameter != null && !_parameters.ContainsKey(currentParameter))
                            {
                                _parameters.Add(currentParameter, string.Empty);
                            }
                            currentParameter = parts[1];
                            break;
                        }
                    // A "name=value" token stores its pair at once and leaves no name pending.
                    default:
                        {
                            if (currentParameter != null && !_parameters.ContainsKey(currentParameter))
                            {
                                _parameters.Add(currentParameter, string.Empty);
                            }
                            currentParameter = parts[1];
                            if (!_parameters.ContainsKey(currentParameter))
                            {
                                parts[2] = removeHyphensRegex.Replace(parts[2], "$1");
                                _parameters.Add(currentParameter, parts[2]);
                            }
                            currentParameter = null;
                            break;
                        }
                }
            }
            // A flag that is the last token is stored with an empty value.
            if (null != currentParameter && !_parameters.ContainsKey(currentParameter))
            {
                _parameters.Add(currentParameter, string.Empty);
            }
        }

        public ICollection Keys { get { return _parameters.Keys; } }

        /// <summary>
        /// Unlike the constructor, this overwrites an existing value.
        /// </summary>
        public void Replace(string name, string value)
        {
            if (_parameters.ContainsKey(name))
                _parameters[name] = value;
            else
                _parameters.Add(name, value);
        }

        /// <summary>
        /// Retrieve a parameter value if it exists.
        /// </summary>
        /// <param name="parameter">Name parameter.</param>
        /// <returns>Value parameter.</returns>
        public string this[string parameter]
        {
            get
            {
                // Gives null for a name that is not present.
                return (_parameters[parameter]);
            }
        }

        /// <summary>
        /// Определяет, содержится ли параметр в строке параметров.
        /// </summary>
        public bool Contains(string parameter)
        {
            return _parameters.ContainsKey(parameter);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            foreach (string key in _parameters.Keys)
            {
                // Empty values are written as bare flags, others quoted, so the constructor can
                // parse the result again; key order follows the dictionary's enumeration.
                if (_parameters[key] != string.Empty)
                    result.AppendFormat("--{0}=\"{1}\" ", key, _parameters[key]);
                else
                    result.AppendFormat("--{0} ", key);                
            }

            return result.ToString().Trim();
        }
    }
}
