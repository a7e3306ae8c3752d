// Stand-in for the phone's own services that the app asks SimpleIoc for: the step counter reads its
// daily counts from a file (one line "days-ago count", 0 = today), and the Android services print what
// the phone would open.
using PodoChallenge.Models;
using PodoChallenge.Services.Interfaces;

namespace PodoDevice;

class StepCounter : IStepCounterService
{
    readonly string file;

    public StepCounter(string file)
    {
        this.file = file;
    }

    Dictionary<int, string> Counts()
    {
        var counts = new Dictionary<int, string>();
        if (file != null && File.Exists(file))
        {
            foreach (var parts in File.ReadAllLines(file).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length == 2))
            {
                counts[int.Parse(parts[0])] = parts[1];
            }
        }
        return counts;
    }

    static GraphData Day(DateTime date, string step) => new GraphData { Date = date, Day = date.ToString("ddd"), Step = step };

    public Task<string> GetStepCount(string accessToken = null, string refreshToken = null) =>
        Task.FromResult(Counts().GetValueOrDefault(0, "0"));

    public Task<List<GraphData>> GetWeekStepCount(string accessToken = null, string refreshToken = null)
    {
        var counts = Counts();
        return Task.FromResult(Enumerable.Range(0, 7).Select(d => Day(DateTime.Today.AddDays(-d), counts.GetValueOrDefault(d, "0"))).ToList());
    }

    public Task<GraphData> GetStepCountByDate(DateTime date, string accessToken = null, string refreshToken = null)
    {
        var daysAgo = (int)(DateTime.Today - date.Date).TotalDays;
        return Task.FromResult(Counts().TryGetValue(daysAgo, out var step) ? Day(date.Date, step) : null);
    }
}

class AndroidServices : IAndroidServices
{
    bool googleFitInstalled;

    public bool IsAndroidO() => true;
    public void OpenSettingsBattery() => Console.WriteLine("phone: opens the battery optimisation settings");
    public long GetStartTimeMillisecond() => new DateTimeOffset(DateTime.Today).ToUnixTimeMilliseconds();
    public long GetEndTimeMillisecond() => DateTimeOffset.Now.ToUnixTimeMilliseconds();
    public bool IsGoogleFitInstalled() => googleFitInstalled;
    public void LaunchSettings() => Console.WriteLine("phone: opens the settings");

    public void LaunchGoogleFit()
    {
        Console.WriteLine("phone: opens the store and installs Google Fit");
        googleFitInstalled = true;
    }
}
