#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

#endregion

namespace TeldeLor.Api.Dal
{
    /// <summary>
    /// Provides a repository for key/value pairs stored as plain text, Key=Value
    /// </summary>
    internal class ReadOnlyKeyValueRepository
    {
        #region Variables

        private readonly SortedDictionary<string,string> _keyValuePairs;
        /// <summary>
        /// Keys take letters, digits and . , [ ] _ -. The value runs up to the first # or line
        /// break, so "a = b  # c" yields key "a" and value "b  " with its trailing spaces kept.
        /// Each match needs a closing \n, and lines that do not fit are skipped silently.
        /// </summary>
        private readonly Regex _keyValueRegex = new Regex(@"^\s*(?<key>[a-zA-Z0-9.,\[\]_\-]+)\s*=\s*(?<value>[^\#\r\n]+)(?<comment>\#[^\r\n]*)?\r*\n", RegexOptions.Multiline | RegexOptions.Compiled);
        private string _repository = string.Empty;
        private readonly object _lock = new object();
        private readonly Stream _stream;

        #endregion

        #region Properties

        /// <summary>
        /// Nothing in this class sets this true. Each load resets it to false.
        /// </summary>
        public bool IsDirty { get; private set; }

        #endregion

        #region Initialize Instance

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyKeyValueRepository" /> class.
        /// </summary>
        public ReadOnlyKeyValueRepository ()
        {
            _keyValuePairs = new SortedDictionary<string, string> ();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyKeyValueRepository" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public ReadOnlyKeyValueRepository (Stream stream)
            : this ()
        {
            if (stream == null)
                throw new ArgumentNullException ("stream");

            // Kept only for Load(). LoadFromStream can read any other stream.
            _stream = stream;
        }

        #endregion

        #region Load Stream Data

        /// <summary>
        /// Loads the data from the input stream.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot call Load() if stream was not supplied in constructor</exception>
        public void Load ()
        {
            if (_stream == null)
                throw new InvalidOperationException ("Cannot call Load() if stream was not supplied in constructor");

            LoadFromStream (_stream);
        }

        /// <summary>
        /// Loads data from the specified stream
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.ArgumentNullException">stream</exception>
        public void LoadFromStream (Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException ("stream");

            // The stream is rewound, so it must be seekable. The reader is not disposed, so the
            // caller's stream stays open for later reloads.
            lock (_lock)
            {
                // Read the repository data.
                stream.Seek (0L, SeekOrigin.Begin);
                var sr = new StreamReader (stream);
                _repository = sr.ReadToEnd ();

                // Ensure the repository ends with a new line.
                if (!_repository.EndsWith (Environment.NewLine))
                {
                    // A final line with no line break would not match the regex and would be lost,
                    // so one is appended.
                    _repository += Environment.NewLine;
                }

                // Clear the existing pairs.
                _keyValuePairs.Clear ();

                // Update the pairs.
                var match = _keyValueRegex.Match (_repository);
                while (match.Success)
                {
                    string key = match.Groups["key"].Value;
                    string value = match.Groups["value"].Value;

                    // Add the repository entry
                    _keyValuePairs[key] = value;

                    match = match.NextMatch ();
                }

                // The repository is no longer dirty.
                IsDirty = false;
            }
        }

        #endregion

        #region Key/Value methods

        /// <summary>
        /// Gets the key values.
        /// </summary>
        /// <value>The key values.</value>
        public Dictionary<string, string> KeyValues
        {
            get
            {
                Dictionary<string, string> returnDictionary;

                lock (_lock)
                {
                    // Callers get a copy, so changing it cannot alter the stored pairs or race a
                    // reload.
                    returnDictionary = new Dictionary<string, string> (_keyValuePairs);
                }

                return returnDictionary;
            }
        }

        /// <summary>
        /// Gets the specified key value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>If the specified key is found, it's value is returned, otherwise null is returned</returns>
        public string Get (string key)
        {
            lock (_lock)
            {
                try
                {
                    // A missing key gives null. A null key still throws ArgumentNullException,
                    // which is not caught here.
                    return _keyValuePairs[key];
                }
                catch (KeyNotFoundException)
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
