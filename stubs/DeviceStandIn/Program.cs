// Device stand-in: not a device, a plain program that lets ZoneController and the NASetup64
// stand-in library run on this machine. It plays one or more devices on loopback addresses, answers
// the library's SEARCH, READ, LOGIN, WRITE, LOGOUT, MCAST and CONTACTS requests on the device port,
// keeps what is written, prints one line per request, and sends each device's heartbeat when given
// hb=HOST:PORT.
//
//   dotnet run --project stubs/DeviceStandIn -- DEVICE [DEVICE ...]
//   DEVICE: mac=02:00:00:00:00:01,ip=127.0.0.2,name=Lobby,password=admin,board=SIP803T[,hb=127.0.0.1:8877]
//       or: file=02_00_00_00_00_01.dat,ip=127.0.0.3[,hb=127.0.0.1:8893]   (a configuration saved by the editor)
//
// The search address and the device port are NASETUP64_ADDRESS (127.0.0.1 here) and NASETUP64_PORT
// (9610), as for the library.
using System.Net;
using System.Net.Sockets;
using System.Text;

var searchAddress = IPAddress.Parse(Environment.GetEnvironmentVariable("NASETUP64_ADDRESS") ?? "127.0.0.1");
int port = int.Parse(Environment.GetEnvironmentVariable("NASETUP64_PORT") ?? "9610");
if (args.Length == 0)
{
    Console.WriteLine("usage: DeviceStandIn mac=..,ip=127.0.0.x,name=..,password=..,board=..[,hb=127.0.0.1:8877] | file=X.dat,ip=..[,hb=..] ...");
    return 1;
}

var sockets = new Dictionary<IPAddress, UdpClient>();
UdpClient SocketFor(IPAddress address)
{
    if (!IPAddress.IsLoopback(address)) { throw new ArgumentException("loopback addresses only: " + address); }
    if (!sockets.ContainsKey(address)) { sockets[address] = new UdpClient(new IPEndPoint(address, port)); }
    return sockets[address];
}

var devices = new List<Device>();
foreach (string arg in args)
{
    var options = arg.Split(',').Select(o => o.Split('=', 2)).ToDictionary(o => o[0], o => o[1]);
    var settings = options.TryGetValue("file", out string file) ? Device.Parse(File.ReadAllBytes(file)) : new Dictionary<string, string>
    {
        ["Mac"] = options["mac"], ["DeviceName"] = options.GetValueOrDefault("name", "Zone"), ["Password"] = options.GetValueOrDefault("password", ""),
        ["OEMBoard"] = options.GetValueOrDefault("board", ""), ["UserName"] = "admin", ["DeviceNumber"] = (devices.Count + 1).ToString(),
        ["DeviceTypeName"] = "Zone", ["FirmwareVersion"] = "V5.1.1", ["DHCP"] = "False", ["NetMask"] = "255.0.0.0",
    };
    var address = IPAddress.Parse(options["ip"]);
    settings["LocalIP"] = address.ToString();
    var device = new Device(settings, SocketFor(address));
    devices.Add(device);
    Console.WriteLine($"{device.Settings["Mac"]} {device.Settings["DeviceName"]} at {address}:{port}");
    if (options.TryGetValue("hb", out string hb))
    {
        _ = Task.Run(() => device.Heartbeat(address, IPEndPoint.Parse(hb)));
    }
}
SocketFor(searchAddress);

await Task.WhenAll(sockets.Values.Select(async socket =>
{
    while (true)
    {
        UdpReceiveResult request;
        try
        {
            request = await socket.ReceiveAsync();
        }
        catch (SocketException)
        {
            continue; // an earlier answer's requester had gone
        }
        int newline = Array.IndexOf(request.Buffer, (byte)'\n');
        if (newline < 0) { continue; }
        string[] head = Encoding.UTF8.GetString(request.Buffer, 0, newline).Split('|');
        byte[] body = request.Buffer[(newline + 1)..];
        bool search = socket == sockets[searchAddress];
        // Addressed by MAC, or else every device at this address (every device at the search address).
        foreach (var device in devices.Where(d => (search || d.Socket == socket) && (head[1] == "" || string.Equals(head[1], d.Settings["Mac"], StringComparison.OrdinalIgnoreCase))))
        {
            byte[] answer = device.Handle(head[0], body);
            string list = device.Lists.TryGetValue(head[0], out string[] entries) ? " [" + string.Join("; ", entries) + "]" : "";
            Console.WriteLine($"{device.Settings["Mac"]} {head[0]} from {request.RemoteEndPoint}: {Encoding.UTF8.GetString(answer).Split('\n')[0]}{list}");
            await device.Socket.SendAsync(answer, request.RemoteEndPoint);
        }
    }
}));
return 0;

class Device(Dictionary<string, string> settings, UdpClient socket)
{
    public Dictionary<string, string> Settings = settings;
    public readonly UdpClient Socket = socket;
    public readonly Dictionary<string, string[]> Lists = new();
    private bool loggedIn;

    public static Dictionary<string, string> Parse(byte[] payload) => Encoding.UTF8.GetString(payload).Split('\n')
        .Where(line => line.IndexOf('=') > 0).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);

    private byte[] Payload => Encoding.UTF8.GetBytes(string.Concat(Settings.Select(pair => pair.Key + "=" + pair.Value + "\n")));

    public byte[] Handle(string operation, byte[] body)
    {
        bool ok = true;
        switch (operation)
        {
            case "SEARCH":
            case "READ":
                return [.. "OK\n"u8, .. Payload];
            case "LOGIN":
                ok = loggedIn = Encoding.UTF8.GetString(body) == Settings.GetValueOrDefault("Password", "");
                break;
            case "WRITE":
                if (ok = loggedIn) { Settings = Parse(body); }
                break;
            case "LOGOUT":
                loggedIn = false;
                break;
            case "MCAST":
            case "CONTACTS":
                Lists[operation] = Encoding.UTF8.GetString(body).TrimEnd('\n').Split('\n');
                break;
            default:
                ok = false;
                break;
        }
        return Encoding.UTF8.GetBytes(ok ? "OK\n" : "ERR\n");
    }

    /// <summary>
    /// The 239-byte announcement (NUL-padded text: MAC at 4, name at 22, firmware at 86, number at
    /// 118), then after the 13-byte ack a 136-byte beat, then after the 80-byte ack a pause; again.
    /// </summary>
    public async Task Heartbeat(IPAddress address, IPEndPoint server)
    {
        if (!IPAddress.IsLoopback(server.Address)) { throw new ArgumentException("loopback addresses only: " + server); }
        using var client = new UdpClient(new IPEndPoint(address, 0));
        while (true)
        {
            var announcement = new byte[239];
            foreach (var (name, offset, length) in new[] { ("Mac", 4, 18), ("DeviceName", 22, 64), ("FirmwareVersion", 86, 32), ("DeviceNumber", 118, 32) })
            {
                byte[] text = Encoding.UTF8.GetBytes(Settings.GetValueOrDefault(name, ""));
                text.AsSpan(0, Math.Min(text.Length, length)).CopyTo(announcement.AsSpan(offset));
            }
            await client.SendAsync(announcement, server);
            if (await Ack(client, 13))
            {
                await client.SendAsync(new byte[136], server);
                Console.WriteLine($"{Settings["Mac"]} heartbeat to {server}: " + (await Ack(client, 80) ? "acked" : "no ack"));
            }
            await Task.Delay(TimeSpan.FromSeconds(10));
        }
    }

    private static async Task<bool> Ack(UdpClient client, int size)
    {
        try
        {
            var answer = await client.ReceiveAsync(new CancellationTokenSource(2000).Token);
            return answer.Buffer.Length == size;
        }
        catch (Exception e) when (e is OperationCanceledException or SocketException)
        {
            return false;
        }
    }
}
