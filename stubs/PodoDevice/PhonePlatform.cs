// Stand-in for the phone's side of Xamarin.Forms: the platform services (main-thread loop, ticker,
// timers), the system resources and the store of the app's properties, for the pages to run headless.
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PodoDevice;

class PhonePlatform : IPlatformServices
{
    readonly Phone phone;

    public PhonePlatform(Phone phone, string runtimePlatform)
    {
        this.phone = phone;
        RuntimePlatform = runtimePlatform;
    }

    public string RuntimePlatform { get; }
    public bool IsInvokeRequired => !phone.IsMainThread;
    /// <summary>
    /// Always Light, whatever the system theme.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;
    public void BeginInvokeOnMainThread(Action action) => phone.Post(action);
    public Ticker CreateTicker() => new PhoneTicker(phone);
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
    public string GetMD5Hash(string input) => GetHash(input);
    /// <summary>
    /// Every named size gives 14 here, while Xamarin.Forms platforms give a different size for each
    /// NamedSize.
    /// </summary>
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
    public Color GetNamedColor(string name) => Color.Default;
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
    public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
    public void OpenUriAction(Uri uri) => Console.WriteLine("phone: opens " + uri);
    public void QuitApplication() => Console.WriteLine("phone: the app quits");
    /// <summary>
    /// Every view measures a fixed 100 by 20 here, where a platform measures its native control.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => phone.Post(() =>
        {
            if (!callback())
            {
                timer.Dispose();
            }
        }), null, interval, interval);
    }
}

class PhoneTicker : Ticker
{
    readonly Phone phone;
    Timer timer;

    public PhoneTicker(Phone phone)
    {
        this.phone = phone;
    }

    protected override void EnableTimer() => timer = new Timer(_ => phone.Post(() => SendSignals()), null, 16, 16);

    protected override void DisableTimer()
    {
        timer?.Dispose();
        timer = null;
    }
}

class PhoneDeviceInfo : DeviceInfo
{
    public override Size PixelScreenSize => new Size(1080, 1920);
    public override Size ScaledScreenSize => new Size(360, 640);
    public override double ScalingFactor => 3;
}

class PhoneResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
}

// Keeps Application.Properties in a file of the phone's data folder, as the platforms do.
class PhoneProperties : IDeserializer
{
    public static string Folder;

    static string FilePath => Path.Combine(Folder, "properties.xml");

    static DataContractSerializer Serializer => new DataContractSerializer(typeof(Dictionary<string, object>));

    public Task<IDictionary<string, object>> DeserializePropertiesAsync()
    {
        if (!File.Exists(FilePath))
        {
            return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
        }
        using var stream = File.OpenRead(FilePath);
        return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer.ReadObject(stream));
    }

    public Task SerializePropertiesAsync(IDictionary<string, object> properties)
    {
        Directory.CreateDirectory(Folder);
        using var stream = File.Create(FilePath);
        Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
        return Task.CompletedTask;
    }
}
