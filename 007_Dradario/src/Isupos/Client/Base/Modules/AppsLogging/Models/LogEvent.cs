/*
 * One log record as posted to the server. Each text property stores its value through Truncate.
 * Subject, ApplicationName, Origin and ApplicationVersion keep up to 128 characters,
 * ClassInformation up to 512, and StackTrace and Text up to 4096. Guid, Tags, Level and EventTime
 * are stored as given.
 */
using System;
using System.Collections.Generic;


namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public class LogEvent
    {
        string _subject;
        string _classInformation;
        string _stackTrace;
        string _text;
        string _applicationName;
        string _origin;
        string _applicationVersion;


        public string Guid { get; set; }
        /// <summary>
        /// The collection itself is not limited in size; each Tag caps its own name and value.
        /// </summary>
        public ICollection<Tag> Tags { get; set; }
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value.Truncate(128);
            }
        }

        public string ClassInformation
        {
            get
            {
                return _classInformation;
            }
            set
            {
                _classInformation = value.Truncate(512);
            }
        }
        public Level Level { get; set; }
        public string StackTrace
        {
            get
            {
                return _stackTrace;
            }
            set
            {
                // A 5000-character stack trace keeps its first 4096 characters; null stays null.
                _stackTrace = value.Truncate(4096);
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Text receives the rendered log message, so longer messages reach the server cut
                // to 4096 characters.
                _text = value.Truncate(4096);
            }
        }
        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                _applicationName = value.Truncate(128);
            }
        }
        public string Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                _origin = value.Truncate(128);
            }
        }
        public string ApplicationVersion
        {
            get
            {
                return _applicationVersion;
            }
            set
            {
                _applicationVersion = value.Truncate(128);
            }
        }
        public DateTime EventTime { get; set; }
    }
}
