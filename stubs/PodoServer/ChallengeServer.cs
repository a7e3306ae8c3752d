// Stand-in for the walking challenge's server: answers the calls that the PodoChallenge app makes,
// with every figure computed from the data it holds in memory, seeded from seed.json.
using System.Text.Json;

namespace PodoServer;

public class Store
{
    public string pinHash { get; set; }
    public List<CountryRow> countries { get; set; }
    public List<SiteRow> sites { get; set; }
    public List<TeamRow> teams { get; set; }
    public List<EventRow> events { get; set; }
    public List<ParticipantRow> participants { get; set; }
    public List<StepRow> steps { get; set; }
}

public record CountryRow(int id, string name);
public record SiteRow(int id, string name, int countryID);
public record TeamRow(int id, string name, int siteID);
public class EventRow { public int id { get; set; } public DateTime dateStart { get; set; } public DateTime dateEnd { get; set; } }
public class ParticipantRow { public int id { get; set; } public bool actif { get; set; } public string mail { get; set; } public string pseudo { get; set; } public string pwd { get; set; } public int teamID { get; set; } }
public class StepRow { public int participantID { get; set; } public int daysAgo { get; set; } public DateTime date { get; set; } public int numberStepInDay { get; set; } }

public static class ChallengeServer
{
    public static Store Data;

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (!args.Any(a => a.StartsWith("--urls")))
        {
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        }
        builder.Logging.ClearProviders();
        var app = builder.Build();
        Data = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        foreach (var row in Data.steps)
        {
            row.date = Day(DateTime.Today.AddDays(-row.daysAgo));
        }
        var lockObject = new object();
        IResult Locked(Func<IResult> answer) { lock (lockObject) { return answer(); } }

        app.MapGet("/api/Countries", () => Locked(() => Results.Json(Data.countries)));
        app.MapGet("/api/Sites", () => Locked(() => Results.Json(Data.sites.Select(DescribeSite))));
        app.MapGet("/api/Sites/{id:int}", (int id) => Locked(() =>
            Data.sites.FirstOrDefault(s => s.id == id) is { } site ? Results.Json(DescribeSite(site)) : Results.NotFound()));
        app.MapGet("/api/Sites/{id:int}/RankingTeams", (int id) => Locked(() =>
            Results.Json(Data.teams.Where(t => t.siteID == id).Select(DescribeTeam).OrderByDescending(t => t.avgStep))));
        app.MapGet("/api/Teams", () => Locked(() => Results.Json(Data.teams)));
        app.MapGet("/api/Teams/{id:int}", (int id) => Locked(() =>
            Data.teams.FirstOrDefault(t => t.id == id) is { } team ? Results.Json(DescribeTeam(team)) : Results.NotFound()));
        app.MapGet("/api/Participants", () => Locked(() => Results.Json(Data.participants.Select(DescribeParticipant))));
        app.MapGet("/api/Participants/{id:int}/{eventId:int}", (int id, int eventId) => Locked(() =>
        {
            var participant = Data.participants.FirstOrDefault(p => p.id == id);
            if (participant == null || !Data.events.Any(e => e.id == eventId))
            {
                return Results.NotFound();
            }
            var json = DescribeParticipant(participant);
            json.stepsDTOs = StepsOf(id).Where(s => s.date > DateTime.Today.AddDays(-7)).OrderByDescending(s => s.date)
                .Select(s => new StepsJson(s.numberStepInDay, s.participantID, s.date)).ToList();
            return Results.Json(json);
        }));
        app.MapGet("/api/Participants/Login/{mail}/{pwd}", (string mail, string pwd) => Locked(() =>
        {
            var participant = Data.participants.FirstOrDefault(p => SameMail(p.mail, mail));
            if (participant == null)
            {
                return Results.NotFound();
            }
            return participant.pwd == pwd ? Results.Json(DescribeParticipant(participant)) : Results.Unauthorized();
        }));
        app.MapPost("/api/Participants", (ParticipantRow body) => Locked(() =>
        {
            if (Data.participants.Any(p => SameMail(p.mail, body.mail)))
            {
                return Results.Conflict(new { message = "This mail is already used." });
            }
            body.id = Data.participants.Select(p => p.id).DefaultIfEmpty(0).Max() + 1;
            Data.participants.Add(body);
            return Results.Json(DescribeParticipant(body));
        }));
        app.MapPost("/api/Steps", (StepsJson body) => Locked(() =>
        {
            var day = Day(body.date);
            Data.steps.RemoveAll(s => s.participantID == body.participantID && s.date == day);
            Data.steps.Add(new StepRow { participantID = body.participantID, date = day, numberStepInDay = body.numberStepInDay });
            return Results.Json(new StepsJson(body.numberStepInDay, body.participantID, day));
        }));
        app.MapGet("/api/Events", () => Locked(() => Results.Json(Data.events)));
        app.MapGet("/Key/", () => Locked(() => Results.Text(Data.pinHash)));
        app.MapGet("/Event/{id:int}", (int id) => Locked(() =>
        {
            var averages = Data.participants.Select(p => Figures(p.id).avg).ToList();
            return Results.Text((averages.Count == 0 ? 0 : averages.Sum() / averages.Count).ToString());
        }));
        app.MapGet("/CheckCreation/{mail}", (string mail) => Locked(() =>
            Results.Text(Data.participants.Any(p => SameMail(p.mail, mail)) ? "true" : "false")));
        return app;
    }

    static DateTime Day(DateTime date) => DateTime.SpecifyKind(date.Date, DateTimeKind.Unspecified);

    static bool SameMail(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    static IEnumerable<StepRow> StepsOf(int participantID) => Data.steps.Where(s => s.participantID == participantID);

    static (int sum, int avg) Figures(int participantID)
    {
        var counts = StepsOf(participantID).Select(s => s.numberStepInDay).ToList();
        var sum = counts.Sum();
        return (sum, counts.Count == 0 ? 0 : sum / counts.Count);
    }

    public record StepsJson(int numberStepInDay, int participantID, DateTime date);

    public class ParticipantJson
    {
        public int id { get; set; }
        public string pseudo { get; set; }
        public string mail { get; set; }
        public int teamID { get; set; }
        public string siteName { get; set; }
        public int avgStep { get; set; }
        public int sumStep { get; set; }
        public List<StepsJson> stepsDTOs { get; set; }
    }

    static ParticipantJson DescribeParticipant(ParticipantRow p)
    {
        var (sum, avg) = Figures(p.id);
        var team = Data.teams.FirstOrDefault(t => t.id == p.teamID);
        var site = Data.sites.FirstOrDefault(s => s.id == team?.siteID);
        return new ParticipantJson { id = p.id, pseudo = p.pseudo, mail = p.mail, teamID = p.teamID, siteName = site?.name, avgStep = avg, sumStep = sum };
    }

    static (int avg, int sum) TeamFigures(TeamRow team)
    {
        var members = Data.participants.Where(p => p.teamID == team.id).Select(p => Figures(p.id)).ToList();
        return (members.Count == 0 ? 0 : members.Sum(m => m.avg) / members.Count, members.Sum(m => m.sum));
    }

    static int Place(TeamRow team, Func<(int avg, int sum), int> figure)
    {
        var own = figure(TeamFigures(team));
        return Data.teams.Count(t => figure(TeamFigures(t)) > own) + 1;
    }

    static object DescribeSite(SiteRow s)
    {
        var team = Data.teams.FirstOrDefault(t => t.siteID == s.id);
        return new
        {
            s.id, s.name, s.countryID,
            countryName = Data.countries.FirstOrDefault(c => c.id == s.countryID)?.name,
            avgStep = team == null ? 0 : TeamFigures(team).avg
        };
    }

    static TeamJson DescribeTeam(TeamRow t)
    {
        var (avg, sum) = TeamFigures(t);
        return new TeamJson(t.id, t.name, t.siteID, avg, sum, Place(t, f => f.avg), Place(t, f => f.sum),
            Data.participants.Where(p => p.teamID == t.id).Select(DescribeParticipant).Select(p => new { p.id, p.pseudo, p.avgStep, p.sumStep }).ToList<object>());
    }

    public record TeamJson(int id, string name, int siteID, int avgStep, int sumStep, int rankByAVG, int rankBySUM, List<object> participants);
}
