/*
 * Log record whose Type, Category, Message and Exception are all DataMembers; LogMessages flattens
 * them into one line for output.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    [DataContract]
    public class DebugLog
    {
        [DataMember(Name = "Type")]
        public LogType Type { get;set;}

        [DataMember(Name = "Category")]
        public string Category { get; set; }

        [DataMember(Name = "Message")]
        public string Message { get; set; }

        [DataMember(Name = "Exception")]
        public Exception Exception { get;set;}

        public string LogMessages
        {
            // Builds "Category : Message" followed by the type names of the exception and of every
            // inner exception. Example: Category DB, Message failed, and an IOException wrapping a
            // TimeoutException give "DB : failed IOException  TimeoutException ". With no category
            // the prefix is dropped, and with no exception only the message remains.
            get {
                StringBuilder builder = new StringBuilder();

                var category = string.IsNullOrEmpty(this.Category) ? "" : this.Category + " : ";

                StringBuilder exceptionNameBuilder = new StringBuilder();
                for (Exception exp = this.Exception; exp != null; exp = exp.InnerException)
                {
                    var exception = exp == null ? "" : exp.GetType().Name +" ";
                    exceptionNameBuilder.Append(" ").Append(exception);
                }

                builder = builder.Append(category).Append(this.Message).Append(exceptionNameBuilder);

                return builder.ToString();
            }
        }

        /// <summary>
        /// ログタイプ
        /// </summary>
        public enum LogType
        {
            Info,
            Warn,
            Error,
            Debug
        }

    }

}
