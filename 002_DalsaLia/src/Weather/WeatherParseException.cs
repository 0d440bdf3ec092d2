using System;

namespace DalsaLia.Weather
{
    /// <summary>
    /// WeatherParser 가 파싱에 실패하면 원인 예외를 감싸서 던지는 예외이다.
    /// </summary>
    public class WeatherParseException : Exception
    {
        public WeatherParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
