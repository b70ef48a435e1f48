using System.Collections.Generic;

/// <summary>
/// Analytics: an event id with key-value pairs, sent by the Api components (TJMta, TJReYunAPI).
/// </summary>
public class TJGsa
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic;
    }

    public class Api : VELMENEX.DevKit.KBI<Api>
    {
        public virtual void Event(Param param)
        {
        }

        public virtual void EventBegin(Param param)
        {
        }

        public virtual void EventEnd(Param param)
        {
        }
    }
}
