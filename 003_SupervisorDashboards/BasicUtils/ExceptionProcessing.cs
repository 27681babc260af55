using System;
using System.Text;

namespace BasicUtils
{
    public static class ExceptionProcessing
    {
        /// <summary>
        /// Poruka izuzetka i svih unutrašnjih izuzetaka redom, za statusne linije ekrana; null daje
        /// prazan string.
        /// </summary>
        public static string ExtractMessage(Exception ex)
        {
            var sb = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
