// Stand-in for Evteria.ComDriver.PlcComConfig of the PLC driver (vendor driver, not in the repo):
// a connection's settings, saved and loaded as XML by 012.
namespace Evteria.ComDriver
{
    public class PlcComConfig
    {
        public PlcComConfig()
        {
        }

        public PlcComConfig(Channel channel)
        {
            Channel = channel;
        }

        public Channel Channel { get; set; }
        public string PlcName { get; set; }
        public bool RequirePlcName { get; set; }
        public int UnitID { get; set; }
        public bool ForceJazz { get; set; }
        public string Password { get; set; }
    }
}
