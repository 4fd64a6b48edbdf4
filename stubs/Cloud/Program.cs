// Stands in for the RMS cloud (user API /API/*.ashx, device service /DeviceService/*), the remote settings files
// (device info file, support settings, firmware images) and the notification center (/api/Email). Users, groups,
// alarm schemas and firmware come from cloud.json; tokens, pairings, added devices and mails live in memory.
//
// Firmware image format (the device simulator checks it), little-endian:
//   [0..2) ushort firmware id
//   [2..4) ushort version packed as the app packs it: major high byte, minor low byte (V1.5 = 0x0105)
//   [4..8) uint CRC-32 (IEEE, System.IO.Hashing.Crc32) of bytes [8..end)
//   [8..)  256 payload bytes, byte i = (i * 31 + id + version) & 0xFF
// Served at /fw/{Name}_ID{id}_V{major}.{minor}.bin, the name form FirmwareUpdateInfo.ParseFileInfos reads.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.IO.Hashing;
using System.Text.Json;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken;

namespace Cloud;

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Builds the server; a test starts it with --urls http://127.0.0.1:0 and reads app.Urls after StartAsync.</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "cloud.json")).AddCommandLine(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:5005");
        var data = builder.Configuration.Get<CloudData>()!;
        var state = new CloudState();
        builder.Services.AddSingleton(data).AddSingleton(state);
        var app = builder.Build();

        // Any base path works (/rms/API/..., /wService/DeviceService/...); the device's .svc path is the device service too.
        app.Use((ctx, next) =>
        {
            var path = ctx.Request.Path.Value ?? "";
            foreach (var (marker, to) in new[] { ("/API/", "/API/"), ("/DeviceService/", "/DeviceService/"), ("/wService3.DeviceService.svc/", "/DeviceService/") })
            {
                var i = path.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
                if (i < 0) continue;
                ctx.Request.Path = to + path[(i + marker.Length)..];
                break;
            }
            return next(ctx);
        });
        app.UseRouting();

        // RMS user API
        app.MapGet("/API/RequestToken.ashx", () => Results.Ok());
        app.MapGet("/API/ApiVersion.ashx", () => data.ApiVersion.ToString());
        app.MapPost("/API/RequestToken.ashx", (RequestTokenRequestDto r) =>
        {
            var user = data.Users.Find(u => string.Equals(u.CompanyName, r.CompanyName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(u.Username, r.Username, StringComparison.OrdinalIgnoreCase) && u.Password == r.Password);
            if (user == null)
                return Results.Json(new RequestTokenResponseDto { RequestType = r.RequestType, Status = "Wrong company, user name or password" }, statusCode: 401);
            var token = Guid.NewGuid().ToString("N");
            state.Tokens[token] = user;
            return Results.Json(new RequestTokenResponseDto { UserId = user.UserId, RequestType = r.RequestType, Token = token, Status = "OK" });
        });
        app.MapPost("/API/LanPairing.ashx", async (HttpRequest req) =>
        {
            using var body = await JsonDocument.ParseAsync(req.Body);
            T As<T>() => body.Deserialize<T>(JsonSerializerOptions.Web)!;
            string? Field(string name) => body.RootElement.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            IResult Error(string status, string message) => Results.Json(new BaseResultDto { Status = status, Message = message });
            var command = Field("command");
            if (!state.Tokens.TryGetValue(Field("token") ?? "", out var user))
                // The app reads an empty group list as "access denied"; the other commands carry a status.
                return command is "GetGroups" or "GetAlarmSchemas" ? Results.Json(Array.Empty<object>()) : Error("InvalidToken", "Unknown or expired token");
            switch (command)
            {
                case "ValidateToken":
                    return Error("OK", "");
                case "GetGroups":
                    return Results.Json(data.Groups.Where(g => user.Groups.Contains(g.Id)));
                case "GetAlarmSchemas":
                    return Results.Json(data.AlarmSchemas);
                case "StartPairing":
                {
                    var r = As<StartPairingRequestDto>();
                    if (r.Serial == 0) return Error("InvalidSerial", "Serial missing");
                    var id = Interlocked.Increment(ref state.LastPairingId);
                    state.Sessions[id] = new Pairing(r.Serial, user, DateTime.UtcNow);
                    return Results.Json(new StartPairingResponseDto { Status = "OK", Message = "", PairingId = id, UserCode = (int)((r.Serial * 7919L + id) % 900000) + 100000 });
                }
                case "GetStatus":
                {
                    var r = As<GetPairingStatusRequestDto>();
                    if (!state.Sessions.TryGetValue(r.PairingId, out var p) || p.Serial != r.Serial || p.User != user)
                        return Error("InvalidPairing", "Unknown pairing id");
                    var status = state.StatusOf(p, data);
                    var fw = data.Firmware.Find(f => f.FirmwareId == state.Seen.GetValueOrDefault(p.Serial));
                    return Results.Json(new GetPairingStatusResponseDto
                    {
                        Status = status,
                        Message = status == "Waiting" ? "Waiting for the device" : status == "Ready" ? "Press the button on the device" : "Device confirmed",
                        Timeout = p.Started.AddMinutes(2),
                        Config = status == "Waiting" ? null : new()
                        {
                            Typ = fw?.FirmwareId ?? 0, TypName = fw?.Name, Status = "New", Name = $"{fw?.Name ?? "DEV"}-{p.Serial}",
                            Serial = p.Serial.ToString(), Intervall = 60, Owner = user.Username
                        }
                    });
                }
                case "AddDevice":
                {
                    var r = As<AddDeviceRequestDto>();
                    var d = r.NewDevice;
                    if (!state.Sessions.TryGetValue(r.PairingId, out var p) || p.Serial != r.Serial || p.User != user)
                        return Error("InvalidPairing", "Unknown pairing id");
                    if (state.StatusOf(p, data) != "OK") return Error("NotConfirmed", "The device has not confirmed the pairing");
                    if (d == null || !user.Groups.Contains(d.GroupId)) return Error("InvalidGroup", $"Group {d?.GroupId} not found");
                    if (d.Measurepoints.Any(m => m.AlarmSchemaId != 0 && !data.AlarmSchemas.Exists(a => a.Id == m.AlarmSchemaId)))
                        return Error("InvalidAlarmSchema", "Alarm schema not found");
                    var deviceId = Interlocked.Increment(ref state.LastDeviceId);
                    state.Devices[deviceId] = d;
                    state.Sessions.TryRemove(r.PairingId, out _);
                    state.Seen.TryRemove(r.Serial, out _);
                    state.Confirmed.TryRemove(r.Serial, out _);
                    return Results.Json(new AddDeviceResponseDto { Status = "OK", Message = "", DeviceId = deviceId });
                }
                default:
                    return Results.Json(new BaseResultDto { Status = "UnknownCommand", Message = command }, statusCode: 400);
            }
        });

        // Device service: the app probes it; a device calls it with ?serial=N[&firmwareId=F] (first contact after
        // its reset makes its pairing "Ready") and ConfirmPairing?serial=N when its button is pressed ("OK").
        app.MapMethods("/DeviceService/GetTimeString", ["GET", "POST"], (uint? serial, int? firmwareId) =>
        {
            if (serial is > 0) state.Seen[serial.Value] = firmwareId ?? 0;
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        });
        app.MapMethods("/DeviceService/GetApiVersion", ["GET", "POST"], () => data.DeviceServiceApiVersion.ToString());
        app.MapMethods("/DeviceService/ConfirmPairing", ["GET", "POST"], (uint serial) =>
        {
            state.Confirmed[serial] = true;
            return Results.Ok();
        });

        // Remote settings files; every URL in them points back at the address the request came to.
        static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";
        app.MapGet("/settings/devices.json", (HttpRequest r) => new
        {
            fileVersion = 1,
            helpPageLinks = new
            {
                zallelorHomeUrl = Base(r) + "/help/home", forumUrl = Base(r) + "/help/forum", videosUrl = Base(r) + "/help/videos",
                manualStandardUrl = Base(r) + "/help/manual/", supportUrl = Base(r) + "/help/support"
            },
            devices = data.Firmware.Select(f => new
            {
                firmwareId = f.FirmwareId, version = f.Version, displayVersion = f.DisplayVersion, fileName = $"{Base(r)}/fw/{f.FileName}",
                onlineManualUrl = $"{Base(r)}/help/{f.Name}/manual", dataSheetUrl = $"{Base(r)}/help/{f.Name}/datasheet",
                quickSetupGuideUrl = $"{Base(r)}/help/{f.Name}/quicksetup", sensorData = f.SensorData
            })
        });
        // The licence stays empty: the app decrypts it with a key it hides, so it could not be read anyway.
        app.MapGet("/settings/support.json", (HttpRequest r) => new
        {
            notificationCenterUrl = Base(r), notificationCenterLicense = "", supportReceiver = data.SupportReceiver, exceptionReceiver = data.ExceptionReceiver
        });
        // The help pages and device documents the device info file links to.
        app.MapGet("/help/{**page}", (string page) => Results.Content($"<!DOCTYPE html><html><body><h1>{System.Net.WebUtility.HtmlEncode(page)}</h1></body></html>", "text/html"));
        app.MapGet("/fw/{file}", (string file) =>
        {
            var f = data.Firmware.Find(x => x.FileName.Equals(file, StringComparison.OrdinalIgnoreCase));
            return f == null ? Results.NotFound() : Results.Bytes(f.Image(), "application/octet-stream");
        });

        // Notification center: accepts only the licence a test's own in-process call has set (CloudState.Licence).
        app.MapPost("/api/Email", (Mail m) =>
        {
            if (state.Licence == null || m.CompanyLicense != state.Licence)
                return Results.Json(new BaseResultDto { Status = "InvalidLicense", Message = "Licence not accepted" }, statusCode: 401);
            if (m.Receivers is not { Count: > 0 } || m.Receivers.Any(string.IsNullOrWhiteSpace) || string.IsNullOrWhiteSpace(m.Subject))
                return Results.BadRequest();
            state.Mails.Enqueue(m);
            return Results.Ok();
        });

        return app;
    }
}

public class CloudData
{
    public int ApiVersion { get; set; }
    public int DeviceServiceApiVersion { get; set; }
    /// <summary>Seconds after StartPairing at which a pairing turns "Ready" / "OK" without the device's call; -1: never.</summary>
    public double ReadyAfterSeconds { get; set; } = -1;
    public double ConfirmAfterSeconds { get; set; } = -1;
    public string SupportReceiver { get; set; } = "";
    public string ExceptionReceiver { get; set; } = "";
    public List<User> Users { get; set; } = [];
    public List<GetGroupsResponseItemDto> Groups { get; set; } = [];
    public List<GetAlarmSchemasResponseItemDto> AlarmSchemas { get; set; } = [];
    public List<Firmware> Firmware { get; set; } = [];
}

public class User
{
    public string CompanyName { get; set; } = "";
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public int UserId { get; set; }
    /// <summary>Ids of the groups the user sees; a listed non-root group needs its parent listed.</summary>
    public List<int> Groups { get; set; } = [];
}

public class Firmware
{
    public int FirmwareId { get; set; }
    public string Name { get; set; } = "";
    public string DisplayVersion { get; set; } = "";
    public int Version => DisplayVersion.TrimStart('V').Split('.') is [var major, var minor] ? int.Parse(major) << 8 | int.Parse(minor) : 0;
    public string FileName => $"{Name}_ID{FirmwareId}_{DisplayVersion}.bin";
    /// <summary>NTC curves the app offers to write to the device (device info file's sensorData).</summary>
    public List<SensorCurve> SensorData { get; set; } = [];

    public byte[] Image()
    {
        var image = new byte[8 + 256];
        BinaryPrimitives.WriteUInt16LittleEndian(image, (ushort)FirmwareId);
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(2), (ushort)Version);
        for (var i = 8; i < image.Length; i++)
            image[i] = (byte)((i - 8) * 31 + FirmwareId + Version);
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(4), Crc32.HashToUInt32(image.AsSpan(8)));
        return image;
    }
}

public class SensorCurve
{
    public string Name { get; set; } = "";
    public List<SensorPoint> Entries { get; set; } = [];
}

public record SensorPoint(float Temperature, float Resistance);

public record Pairing(uint Serial, User User, DateTime Started);

public record Mail(string CompanyLicense, string Subject, string Message, List<string> Receivers);

public class CloudState
{
    public readonly ConcurrentDictionary<string, User> Tokens = new();
    public readonly ConcurrentDictionary<int, Pairing> Sessions = new();
    /// <summary>Serials that called the device service, with the firmware id they gave.</summary>
    public readonly ConcurrentDictionary<uint, int> Seen = new();
    public readonly ConcurrentDictionary<uint, bool> Confirmed = new();
    public readonly ConcurrentDictionary<int, AddDeviceRequestDto.DeviceConfigDto> Devices = new();
    public readonly ConcurrentQueue<Mail> Mails = new();
    public string? Licence { get; set; }
    public int LastPairingId;
    public int LastDeviceId = 1000;

    /// <summary>"Waiting" until the device called (or ReadyAfterSeconds passed), "Ready" until its button (or ConfirmAfterSeconds), then "OK".</summary>
    public string StatusOf(Pairing p, CloudData data)
    {
        var elapsed = (DateTime.UtcNow - p.Started).TotalSeconds;
        if (!Seen.ContainsKey(p.Serial) && (data.ReadyAfterSeconds < 0 || elapsed < data.ReadyAfterSeconds)) return "Waiting";
        return Confirmed.ContainsKey(p.Serial) || (data.ConfirmAfterSeconds >= 0 && elapsed >= data.ConfirmAfterSeconds) ? "OK" : "Ready";
    }
}
