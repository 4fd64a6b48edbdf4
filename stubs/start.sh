#!/usr/bin/env bash
# Starts the app on this machine: the device simulator, the cloud stand-in and the stand-in host, with every
# address the app uses pointed at them (loopback only). Ctrl+C stops all three.
set -euo pipefail
cd "$(dirname "$0")/.."
HOST_URL=${HOST_URL:-http://127.0.0.1:5080}
CLOUD_URL=${CLOUD_URL:-http://127.0.0.1:5005}
DATA=${DATA:-$PWD/.rms-data}

# The fixed addresses in the code: UDP discovery broadcast/multicast and the Wi-Fi logger's soft-AP gateway.
export WDEVICE_UDP_BROADCAST=127.0.0.1 WDEVICE_UDP_MULTICAST=127.0.0.1 RMS_SOFTAP_GATEWAY=127.0.0.2
# The FTDI driver stand-in (stubs/ftd2xx) finds the USB logger and the RF dongle at the simulator's USB endpoint (UsbPort in devices.json).
# Set empty (FTD2XX_SIMULATOR= bash stubs/start.sh), it finds no USB device.
export FTD2XX_SIMULATOR=${FTD2XX_SIMULATOR-127.0.0.1:5090}
# The remote settings files come from the cloud stand-in.
export RemoteSettingsUrls__DeviceFileUrl=$CLOUD_URL/settings/devices.json
export RemoteSettingsUrls__SupportSettingsFileUrl=$CLOUD_URL/settings/support.json
# Wi-Fi networks in reach (the simulated logger's access point and an office network) and the text the camera reads.
export Wifi__Networks=${Wifi__Networks:-RMS-LOG-W-T10-D-2800001,Office}
export Camera__Text=${Camera__Text:-RMS-LOG-W-T10-D-2800001}

for p in Host Cloud DeviceSimulator; do dotnet build "stubs/$p" -v q -nologo -clp:ErrorsOnly; done
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' INT TERM EXIT
dotnet run --no-build --project stubs/DeviceSimulator & pids+=($!)
dotnet run --no-build --project stubs/Cloud -- --urls "$CLOUD_URL" & pids+=($!)
# Off Windows the app's file cache (firmware downloads) is the temp folder: keep it in the data folder.
mkdir -p "$DATA/tmp"
TMPDIR="$DATA/tmp" dotnet run --no-build --project stubs/Host -- --urls "$HOST_URL" --DataFolder "$DATA" & pids+=($!)
echo "RMS-App: $HOST_URL (cloud stand-in $CLOUD_URL; RMS setup: custom server $CLOUD_URL/rms and $CLOUD_URL/wService, user Demo/admin/secret)"
wait
