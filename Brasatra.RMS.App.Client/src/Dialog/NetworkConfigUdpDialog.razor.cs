/*
 * A Blazor dialog component that lets the user edit a device's network settings taken from a UDP
 * discovery answer. OnParametersSet copies the answer's values into private text fields that the
 * form edits. TakeDataRaiseOk checks those fields, writes them back into the same UdpDiscoveryData
 * object, and then invokes OnOkClick.
 */
using Microsoft.AspNetCore.Components;
using Brasatra.RMS.App.Lib.Resources;
using System;
using System.Net;
using Microsoft.Extensions.Localization;
using wDevicePortable.Driver;

namespace Brasatra.RMS.App.Client.Dialog
{
    public partial class NetworkConfigUdpDialog : ComponentBase
    {
        [Parameter]
        public required int DeviceSerial { get; set; }

        [Parameter]
        public required string DeviceName { get; set; }

        [Parameter]
        public required UdpDiscoveryAnswer UdpDiscoveryData { get; set; }

        [Inject]
        private IStringLocalizer<Lib.Resources.App> Localize { get; set; }

        public Action OnOkClick { get; set; }
        public Action OnCancelClick { get; set; }

        private bool _dhcp;
        private string _ip;
        private string _subnet;
        private string _gateway;
        private string _dns1;
        private string _dns2;

        /// <summary>
        /// This runs each time parameters are set, so it overwrites any text typed since the last
        /// time it ran.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            _dhcp = UdpDiscoveryData.DHCP;
            _ip = UdpDiscoveryData.IP.ToString();
            _subnet = UdpDiscoveryData.SubnetMask.ToString();
            _gateway = UdpDiscoveryData.Gateway.ToString();
            _dns1 = UdpDiscoveryData.PrimaryDNS.ToString();
            _dns2 = UdpDiscoveryData.SecondaryDNS.ToString();
        }

        /// <summary>
        /// With DHCP on, every address field passes unchecked. Otherwise IP, subnet and gateway
        /// must parse, while a blank DNS field is accepted.
        /// </summary>
        private bool IsConfigValid()
        {
            if (_dhcp)
            {
                return true;
            }

            return IPAddress.TryParse(_ip, out IPAddress ip) &&
                IPAddress.TryParse(_subnet, out IPAddress subnet) &&
                IPAddress.TryParse(_gateway, out IPAddress gateway) &&
                (string.IsNullOrWhiteSpace(_dns1) || IPAddress.TryParse(_dns1, out IPAddress dns1)) &&
                (string.IsNullOrWhiteSpace(_dns2) || IPAddress.TryParse(_dns2, out IPAddress dns2));
        }

        private void TakeDataRaiseOk()
        {
            // An invalid form returns silently, and OnOkClick is not raised.
            if (!IsConfigValid())
            {
                return;
            }

            UdpDiscoveryData.DHCP = _dhcp;

            // The DHCP flag is always stored, but with DHCP on the addresses stay as they were
            // received.
            if (!_dhcp)
            {
                UdpDiscoveryData.IP = IPAddress.Parse(_ip).RMSIP();
                UdpDiscoveryData.SubnetMask = IPAddress.Parse(_subnet).RMSIP();
                UdpDiscoveryData.Gateway = IPAddress.Parse(_gateway).RMSIP();
                UdpDiscoveryData.PrimaryDNS = (string.IsNullOrWhiteSpace(_dns1) ? IPAddress.Any : IPAddress.Parse(_dns1)).RMSIP();
                UdpDiscoveryData.SecondaryDNS = (string.IsNullOrWhiteSpace(_dns2) ? IPAddress.Any : IPAddress.Parse(_dns2)).RMSIP();
            }

            OnOkClick?.Invoke();
        }
    }
}
