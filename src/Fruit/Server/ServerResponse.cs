/*
 * Serializable shapes of server messages. ServerResponse<T> wraps a status code and message around
 * typed data, while ServerResponseEncrypt carries the data as a string. The time and login shapes
 * are also defined here.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class ServerResponse<T>
    {
        public int code;
        public string message;
        public T data;
    }

    [Serializable]
    public class ServerTimeResponse
    {
        /// <summary>
        /// Server time as a whole number.
        /// </summary>
        public int current_time;
    }
    
    [Serializable]
    public class ServerResponseEncrypt
    {
        public int code;
        public string message;
        public string data;
    }
    [Serializable]
    public class EmptyRequest
    {
        
    }

    [Serializable]
    public class EmptyResponse
    {
    }

    [Serializable]
    public class LoginRequest
    {
        public string device_id;
    }

    [Serializable]
    public class LoginResponse
    {
        public string token;
    }
}
