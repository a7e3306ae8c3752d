// Stand-in for the phone: runs the app's Xamarin.Forms pages headless on a main-thread loop of its
// own, and takes the commands a user would give (tap, type, ok, cancel, back, resume, wait, show).
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using PodoChallenge;
using PodoChallenge.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PodoDevice;

public class PhoneOptions
{
    public string Platform { get; set; } = Device.Android;
    public string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".podo-phone");
    public string StepsFile { get; set; }
}

public class Phone : IDisposable
{
    readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    readonly Stopwatch clock = Stopwatch.StartNew();
    readonly StringWriter printed = new StringWriter();
    readonly TextWriter output;
    readonly List<AlertArguments> alerts = new List<AlertArguments>();
    readonly PhoneOptions options;
    readonly Thread mainThread;
    TimeSpan lastActivity;
    int pending;
    Application app;
    Page shownPage;

    static Phone()
    {
        DiagnosticListener.AllListeners.Subscribe(new NetworkWatch());
    }

    public Phone(PhoneOptions options)
    {
        this.options = options;
        output = TextWriter.Synchronized(printed);
        mainThread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
        mainThread.Start();
    }

    internal bool IsMainThread => Thread.CurrentThread == mainThread;

    internal void Post(Action action)
    {
        if (queue.IsAddingCompleted)
        {
            return;
        }
        Interlocked.Increment(ref pending);
        queue.Add(action);
    }

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new PhoneContext(this));
        foreach (var action in queue.GetConsumingEnumerable())
        {
            try
            {
                action();
                ShowTopPage();
            }
            catch (Exception e)
            {
                Console.WriteLine("phone: the app crashed: " + e);
            }
            lastActivity = clock.Elapsed;
            Interlocked.Decrement(ref pending);
        }
    }

    T Invoke<T>(Func<T> function)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() =>
        {
            try { done.SetResult(function()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.Result;
    }

    void WaitQuiet()
    {
        var limit = clock.Elapsed + TimeSpan.FromSeconds(60);
        while (clock.Elapsed < limit && (Volatile.Read(ref pending) > 0 || NetworkWatch.Requests > 0 || clock.Elapsed - lastActivity < TimeSpan.FromSeconds(1)))
        {
            Thread.Sleep(20);
        }
    }

    // Starts the app as a fresh launch in this process: services, messages and culture start clean.
    public string Start()
    {
        Console.SetOut(output);
        SimpleIoc.Default.Reset();
        Messenger.Reset();
        Plugin.LocalNotifications.CrossLocalNotifications.Current = new Plugin.LocalNotifications.LocalNotifications();
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
        typeof(App).Assembly.GetType("PodoChallenge.Resources.AppResource").GetProperty("Culture", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        PhoneProperties.Folder = options.DataFolder;
        Device.PlatformServices = new PhonePlatform(this, options.Platform);
        Device.Info = new PhoneDeviceInfo();
        Ticker.SetDefault(new PhoneTicker(this));
        Device.SetIdiom(TargetIdiom.Phone);
        DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
        DependencyService.Register<IDeserializer, PhoneProperties>();
        SimpleIoc.Default.Register<IStepCounterService>(() => new StepCounter(options.StepsFile));
        SimpleIoc.Default.Register<IAndroidServices>(() => new AndroidServices());
        Invoke(() =>
        {
            Application.Current = null;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            app = new App();
            app.SendStart();
            return true;
        });
        return Settle();
    }

    string Settle()
    {
        WaitQuiet();
        var screen = Invoke(() => alerts.Count > 0 ? Screen.Alert(alerts[0]) : Screen.Print(TopPage()));
        lock (output)
        {
            var text = printed + screen;
            printed.GetStringBuilder().Clear();
            return text;
        }
    }

    // Runs one command, lets the app run until it has been quiet, and answers what it printed and shows.
    public string Run(string command)
    {
        var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var verb = words.Length > 0 ? words[0] : "";
        var rest = words.Length > 1 ? words[1] : "";
        switch (verb)
        {
            case "tap": Invoke(() => Screen.Tap(TopPage(), rest, alerts.Count > 0)); break;
            case "type":
                var parts = rest.Split(' ', 2);
                Invoke(() => Screen.Type(TopPage(), parts[0], parts.Length > 1 ? parts[1] : "", alerts.Count > 0));
                break;
            case "ok":
            case "cancel": Invoke(() => Answer(verb == "ok")); break;
            case "back": Invoke(Back); break;
            case "resume":
                Invoke(() => { app.SendSleep(); shownPage?.SendDisappearing(); return true; });
                Invoke(() => { app.SendResume(); shownPage?.SendAppearing(); return true; });
                break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
            case "show": break;
            default: Console.WriteLine("phone: unknown command: " + command); break;
        }
        return Settle();
    }

    // Runs a caller's code on the main thread with the top page, as code of the app would, then settles.
    public string Do(Action<Page> action)
    {
        Invoke(() =>
        {
            action(TopPage());
            return true;
        });
        return Settle();
    }

    bool Answer(bool accept)
    {
        if (alerts.Count == 0)
        {
            Console.WriteLine("phone: no alert is open");
            return false;
        }
        var alert = alerts[0];
        alerts.RemoveAt(0);
        alert.SetResult(accept && alert.Accept != null);
        return true;
    }

    bool Back()
    {
        if (alerts.Count > 0)
        {
            return Answer(false);
        }
        var modals = app.MainPage.Navigation.ModalStack;
        if (modals.Count > 0)
        {
            if (!modals[^1].SendBackButtonPressed())
            {
                app.MainPage.Navigation.PopModalAsync();
            }
        }
        else if (!app.MainPage.SendBackButtonPressed())
        {
            Console.WriteLine("phone: nothing to go back to");
        }
        return true;
    }

    Page TopPage()
    {
        if (app?.MainPage == null)
        {
            return null;
        }
        var modals = app.MainPage.Navigation.ModalStack;
        var page = modals.Count > 0 ? modals[^1] : app.MainPage;
        page.IsPlatformEnabled = true;
        while (page is NavigationPage navigation && navigation.CurrentPage != null)
        {
            page = navigation.CurrentPage;
        }
        return page;
    }

    // Sends Disappearing and Appearing as the top page changes, as a platform does.
    void ShowTopPage()
    {
        var top = TopPage();
        if (top == shownPage)
        {
            return;
        }
        shownPage?.SendDisappearing();
        shownPage = top;
        if (top != null)
        {
            top.IsPlatformEnabled = true;
            top.SendAppearing();
        }
    }

    public void Dispose()
    {
        MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        queue.CompleteAdding();
        mainThread.Join(TimeSpan.FromSeconds(10));
    }

    // Counts the app's HTTP requests in flight: the phone is not quiet while one is open.
    class NetworkWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int requests;

        public static int Requests => Volatile.Read(ref requests);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request")
            {
                Interlocked.Increment(ref requests);
            }
            else if (value.Key == "System.Net.Http.Response")
            {
                Interlocked.Decrement(ref requests);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    class PhoneContext : SynchronizationContext
    {
        readonly Phone phone;

        public PhoneContext(Phone phone)
        {
            this.phone = phone;
        }

        public override void Post(SendOrPostCallback d, object state) => phone.Post(() => d(state));
    }
}
