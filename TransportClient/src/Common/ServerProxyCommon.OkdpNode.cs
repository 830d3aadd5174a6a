using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>Узел ОКДП по его Id (код и описание для поля лота).</summary>
        public OKDPNode GetOKDPNode(int okdpId)
        {
            return (OKDPNode)CallMethod("GetOKDPNode", okdpId);
        }
    }
}
