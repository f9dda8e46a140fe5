/*
 * A server reply model with state, msg and data, plus an int id and a Guid. State reads -1 until
 * something assigns it.
 */
using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 服务端后台 统一返回值 model
    /// </summary>
   public class ServerResult
    {
        public int state {set {_state = value; }get{ return _state; }}
        public string msg { get; set; }
        public Object data { get; set; }

        public int id { get; set; }
        public Guid guid { get; set; }
        private int _state = -1;
    }
}
