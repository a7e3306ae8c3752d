/*
 * Holds the home screen's step data for one participant and moves it between the device step
 * counter and the remote service. GetSteps fills today's count and a week of GraphData from the
 * counter. GetParticipant fetches the participant and, except on the Android path when counter
 * data is already present, rebuilds the graph from the server's step records. SendUserSteps posts
 * today's count and backfills earlier days. Android calls pass AccessToken and RefreshToken to the
 * counter, while other platforms pass null for both. GetParticipant and GetTeam bracket their work
 * with Messenger.Default messages whose IsLoading is true and then false.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Models;
using PodoChallenge.Services;
using PodoChallenge.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PodoChallenge.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        readonly IStepCounterService counterService;
        public int TodayStepsNumber { get; set; }
        /// <summary>
        /// The last count that SendUserSteps posted, compared with TodayStepsNumber so that an
        /// unchanged value is not posted again.
        /// </summary>
        public int SendTodayStepsNumber { get; set; }
        public int YesterdayStepsNumber { get; set; }
        public int OldStepsNumber { get; set; }
        public int DiffStepsNumber { get; set; }
        public string DifferenceMessage { get; set; }

        public string ParticipantID { get; set; }

        public string TeamID { get; set; }

        public string SiteID { get; set; }

        public string CountryID { get; set; }

        /// <summary>
        /// The default value's date equals DateTime.MinValue's date, which SendUserSteps treats as
        /// no earlier sync and so skips the backfill.
        /// </summary>
        public DateTime LastSyncDate { get; set; }

        public List<GraphData> GraphDatas { get; set; }

        public Participant Participant { get; set; }

        public Team Team { get; set; }

        public Site Site { get; set; }

        public bool HasEvent { get; set; }

        public Event CurrentEvent { get; set; }

        public bool IsSync { get; set; }
        public string StringWeekLog { get; set; }
        public bool IsAndroid { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string AverageTotalSteps { get; set; }

        public HomeViewModel()
        {
            // Registers the concrete PodoService for IPodoService before resolving it;
            // IStepCounterService is only resolved here, not registered.
            SimpleIoc.Default.Register<IPodoService, PodoService>();
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
            counterService = SimpleIoc.Default.GetInstance<IStepCounterService>();
            GraphDatas = new List<GraphData>();
            IsSync = false;
            // -1 differs from any non-negative parsed step count, so the first SendUserSteps call
            // posts even when today's count is 0.
            SendTodayStepsNumber = -1;
        }
        /// <summary>
        /// GetTeam reads CurrentEvent.id, so this must complete with a non-null event before
        /// GetTeam runs; GetParticipant also passes CurrentEvent to the service.
        /// </summary>
        public async Task GetEvent()
        {
            CurrentEvent = await PodoService.GetEvent();

        }

        public async Task GetSteps()
        {
            // Any exception in this block is caught and dropped, so the method returns normally
            // and the properties assigned before the failing step keep their new values; e.g. a
            // failing week fetch leaves TodayStepsNumber updated but GraphDatas as it was.
            try
            {
                string stepNumber = "";
                if (IsAndroid)
                {
                    stepNumber = await counterService.GetStepCount(AccessToken, RefreshToken);
                    // On Android a null count falls back to the current TodayStepsNumber, so the
                    // parse below keeps the previous value instead of failing.
                    if (stepNumber == null)
                    {
                        stepNumber = TodayStepsNumber.ToString();
                    }
                }
                else
                {
                    // Other platforms have no fallback: a null result makes int.Parse throw, and
                    // the catch swallows it with TodayStepsNumber unchanged.
                    stepNumber = await counterService.GetStepCount(null, null);
                }

                TodayStepsNumber = int.Parse(stepNumber);

                if (IsAndroid)
                {
                    // Replaces the list instance outright, so any reordering GetParticipant
                    // applied to the previous list is dropped.
                    GraphDatas = await counterService.GetWeekStepCount(AccessToken, RefreshToken);
                }
                else
                {
                    GraphDatas = await counterService.GetWeekStepCount(null, null);
                }

                // Rebuilt from scratch on every call, with one "Date : dd-MM-yyyy StepCount : n;"
                // segment per GraphData in list order.
                StringWeekLog = "";
                foreach (GraphData graphData in GraphDatas)
                {
                    StringWeekLog += $"Date : {graphData.Date.ToString("dd-MM-yyyy")} StepCount : {graphData.Step};";
                }

                // Entries are matched by calendar day only; if none is yesterday,
                // YesterdayStepsNumber keeps its value from an earlier call (0 at first), and the
                // same holds for OldStepsNumber below.
                var yesterday = GraphDatas.FirstOrDefault(d => d.Date.Date == DateTime.Today.AddDays(-1).Date);
                if (yesterday != null)
                {
                    YesterdayStepsNumber = int.Parse(yesterday.Step);
                }

                var old = GraphDatas.FirstOrDefault(d => d.Date.Date == DateTime.Today.AddDays(-2).Date);
                if (old != null)
                {
                    OldStepsNumber = int.Parse(old.Step);
                }

                // For example, yesterday 8000 and the day before 6500 give 1500; a drop gives a
                // negative value.
                DiffStepsNumber = YesterdayStepsNumber - OldStepsNumber;
            }
            catch (Exception)
            {
            }
        }

        public async Task GetParticipant()
        {
            // Listeners get true now and false at the end; if a service call throws, the false
            // message is never sent.
            Messenger.Default.Send(new RefreshUserDataMessage(true));
            // When Android counter data is already present the graph is not rebuilt from the
            // server. Reverse works in place, so each such call flips the current order again
            // until GetSteps replaces the list.
            if (IsAndroid && GraphDatas.Any())
            {
                GraphDatas.Reverse();
                Participant = await PodoService.GetParticipant(ParticipantID, CurrentEvent);
            }
            else
            {
                Participant = await PodoService.GetParticipant(ParticipantID, CurrentEvent);
                if (Participant != null)
                {
                    // A null participant leaves GraphDatas untouched. Otherwise the graph is
                    // rebuilt only from server records, skipping any record dated today, so that
                    // the today point can come from TodayStepsNumber.
                    GraphDatas.Clear();
                    foreach (Steps steps in Participant.stepsDTOs)
                    {
                        if (steps.date.Date != DateTime.Today)
                        {
                            GraphData graphData = new GraphData();
                            graphData.Step = steps.numberStepInDay.ToString();
                            graphData.Date = steps.date.Date;
                            graphData.Day = steps.date.Date.ToString("ddd");
                            GraphDatas.Add(graphData);
                        }
                    }

                    // Reverses the order in which stepsDTOs were returned.
                    GraphDatas.Reverse();

                    // With exactly one past entry, four zero-step days are inserted in front and
                    // today is appended, giving six points: i from 1 to 4 yields day offsets -5,
                    // -4, -3 and -2 at indexes 0 to 3, followed by the entry and then today.
                    if (GraphDatas.Count == 1)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            GraphData templateData = new GraphData
                            {
                                Date = DateTime.Today.AddDays(-(6 - i)).Date,
                                Day = DateTime.Today.AddDays(-(6 - i)).Date.ToString("ddd"),
                                Step = "0"
                            };

                            GraphDatas.Insert(i - 1, templateData);
                        }
                        GraphDatas.Add(new GraphData
                        {
                            Date = DateTime.Today.Date,
                            Day = DateTime.Today.Date.ToString("ddd"),
                            Step = TodayStepsNumber.ToString()
                        });

                    }

                    // With no past entries, days -1 through -5 are added, reversed to run from -5
                    // to -1, and today is appended, again giving six points. Lists with two or
                    // more entries get neither padding nor a today point.
                    if (!GraphDatas.Any())
                    {
                        for (int i = 1; i < 6; i++)
                        {
                            GraphData templateData = new GraphData
                            {
                                Date = DateTime.Today.AddDays(-i).Date,
                                Day = DateTime.Today.AddDays(-i).Date.ToString("ddd"),
                                Step = "0"
                            };

                            GraphDatas.Add(templateData);
                        }

                        GraphDatas.Reverse();
                        GraphDatas.Add(new GraphData
                        {
                            Date = DateTime.Today.Date,
                            Day = DateTime.Today.Date.ToString("ddd"),
                            Step = TodayStepsNumber.ToString()
                        });
                    }
                }
            }

            Messenger.Default.Send(new RefreshUserDataMessage(false));
        }

        public async Task GetTeam()
        {
            Messenger.Default.Send(new RefreshTeamDataMessage(true));
            // The site is fetched by SiteID; CurrentEvent must already be set by GetEvent, or
            // reading its id throws before the false message is sent.
            Site = await PodoService.GetSite(SiteID);
            AverageTotalSteps = await PodoService.GetAverageEvent(CurrentEvent.id.ToString());

            Messenger.Default.Send(new RefreshTeamDataMessage(false));
        }

        public async Task SendUserSteps()
        {
            // Posts only when today's count differs from the last posted one; when they are equal
            // nothing is sent and IsSync is left as it is.
            if (SendTodayStepsNumber != TodayStepsNumber)
            {
                // The date is today's local midnight with Unspecified kind. ParticipantID must
                // hold an integer, or int.Parse throws before anything is posted.
                Steps dayStep = new Steps
                {
                    numberStepInDay = TodayStepsNumber,
                    participantID = int.Parse(ParticipantID),
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, DateTimeKind.Unspecified),
                };
                await PodoService.PostSteps(dayStep);
                // Recorded only after the post completes; if PostSteps throws, the old value stays
                // and the next call retries.
                SendTodayStepsNumber = TodayStepsNumber;
                if (LastSyncDate.Date != DateTime.MinValue.Date)
                {
                    // Counts whole days since the last sync. For example, a sync three days ago
                    // gives 3, so the loop re-posts the counts for one, two and three days back; a
                    // sync earlier today gives 0 and no backfill.
                    double total = (DateTime.Today.Date - LastSyncDate.Date).TotalDays;

                    if (IsAndroid)
                    {
                        // Once LastSyncDate is set, Android always backfills the last seven days
                        // whatever the gap is.
                        total = 7;
                    }

                    for (int i = 0; i < total; i++)
                    {
                        GraphData oldStep = null;
                        if (IsAndroid)
                        {
                            // The i + 1 keeps today out of the backfill: i = 0 asks for yesterday.
                            oldStep = await counterService.GetStepCountByDate(DateTime.Now.Date.AddDays(-(i + 1)), AccessToken, RefreshToken);
                        }
                        else
                        {
                            oldStep = await counterService.GetStepCountByDate(DateTime.Now.Date.AddDays(-(i + 1)), null, null);
                        }

                        // Days for which the counter returns null are skipped; every other day is
                        // posted under its own date at midnight.
                        if (oldStep != null)
                        {
                            Steps oldDayStep = new Steps
                            {
                                numberStepInDay = int.Parse(oldStep.Step),
                                participantID = int.Parse(ParticipantID),
                                date = new DateTime(oldStep.Date.Year, oldStep.Date.Month, oldStep.Date.Day, 0, 0, 0, DateTimeKind.Unspecified),
                            };
                            await PodoService.PostSteps(oldDayStep);
                        }

                    }
                }
                IsSync = true;
            }
        }
    }

    /// <summary>
    /// Sent on Messenger.Default by GetTeam, with IsLoading true before the site and average fetch
    /// and false after it.
    /// </summary>
    public class RefreshTeamDataMessage
    {
        public bool IsLoading { get; set; }

        public RefreshTeamDataMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }

    /// <summary>
    /// Sent on Messenger.Default by GetParticipant, with IsLoading true before the participant load
    /// and false after the graph is rebuilt.
    /// </summary>
    public class RefreshUserDataMessage
    {
        public bool IsLoading { get; set; }

        public RefreshUserDataMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
