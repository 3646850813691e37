namespace Mosframe
{
    /// <summary> The controller a remote method belongs to, and the network service that sends it. </summary>
    public class xRemoteController
    {
        public string Name;
        public xNetworkManager Service;

        public xRemoteController(string Name, xNetworkManager Service)
        {
            this.Name = Name;
            this.Service = Service;
        }
    }
}
