namespace VELMENEX.DevKit.APP
{
    /// <summary>
    /// App settings on the TJDK object; channel is read through TJApp.channel.
    /// </summary>
    public class Manager : KBI<Manager>
    {
        public string channel;
    }
}
