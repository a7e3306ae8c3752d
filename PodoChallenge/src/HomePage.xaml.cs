/*
 * Runs the home screen of a step challenge: it shows today's step count, the user's weekly chart
 * and average, and the team average, and keeps these in sync with the server. The constructor
 * picks localized images, parks both cards off-screen, wires tap handlers, subscribes to four
 * Messenger messages, starts the first step read and schedules local notifications. OnAppearing
 * waits for that read, may show yesterday's summary, stores the event dates, then queues
 * SendUserStep, GetUserData and GetTeamData on the main thread. The refresh button and both
 * refresh messages repeat the same order: read steps first, then queue the send and both loads.
 * The page redraws its user and team sections when RefreshUserDataMessage or
 * RefreshTeamDataMessage arrives with IsLoading false. All handlers share homeViewModel and
 * Helpers.Settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Microcharts;
using Microcharts.Forms;
using PodoChallenge.Helpers;
using PodoChallenge.Models;
using PodoChallenge.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor; when true, OnAppearing skips the yesterday summary even if
        /// the stored sync date is not today.
        /// </summary>
        private bool isFirstInstall;
        /// <summary>
        /// Created in the constructor and shared by every handler: step counts, participant, site,
        /// event and chart data are read from it, and Android tokens and stored IDs are copied onto
        /// it before each send.
        /// </summary>
        private HomeViewModel homeViewModel;
        /// <summary>
        /// The step read started by the constructor. OnAppearing awaits it before anything is sent.
        /// </summary>
        private Task firstStepCount;
        /// <summary>
        /// Base ID for the daily reminders. SetScheduledNotifications cancels this ID and the next
        /// 14, then reuses them, so rescheduling replaces earlier reminders instead of adding
        /// copies.
        /// </summary>
        private int NotificationID = 10000;
        /// <summary>
        /// The start reminder uses this ID and the end reminder uses this ID plus one, so each can
        /// be cancelled and replaced on its own.
        /// </summary>
        private int EventNotificationID = 20000;
        /// <summary>
        /// Bar colours by position in the week chart; index 0 colours the first bar.
        /// RefreshUserContainer draws at most seven bars, one for each entry here.
        /// </summary>
        private List<string> colors = new List<string>() { "#53AD31", "#40AD56", "#32AC6F", "#25AB88", "#17ABA3", "#01AACD", "#01AACD" };

        /// <summary>
        /// The constructor starts work that OnAppearing relies on: firstStepCount must be assigned
        /// here, because OnAppearing awaits it before the first send.
        /// </summary>
        public HomePage(bool isFirstInstall)
		{
			// The named XAML elements used below are only created by this call, so it must run
			// before any of them is touched.
			InitializeComponent();


            // Any language value other than "en" gets the French images.
            if (Helpers.Settings.Language == "en")
            {
                acfImage.Source = ImageSource.FromFile("acf_en.png");
                ZenvaNoImage.Source = ImageSource.FromFile("zenvano_en.png");
            }
            else
            {
                acfImage.Source = ImageSource.FromFile("acf_fr.png");
                ZenvaNoImage.Source = ImageSource.FromFile("zenvano_fr.png");
            }

            // Moves both cards 900 units down without awaiting, over 250 ms; AnimateContainer
            // later slides them back to 0 once the page appears.
            TeamContainerView.TranslateTo(0, 900, 250);
            GraphContainerView.TranslateTo(0, 900, 250);

            this.isFirstInstall = isFirstInstall;
            homeViewModel = new HomeViewModel();

            // On Android the view model gets the stored tokens before the first step read.
            // RefreshStep and RefreshStepFromToken copy them again, so a token changed in settings
            // is used on the next read.
            if (Device.RuntimePlatform == Device.Android)
            {
                Helpers.Settings.IsAndroid = true;
                homeViewModel.IsAndroid = true;
                homeViewModel.AccessToken = Helpers.Settings.AccessToken;
                homeViewModel.RefreshToken = Helpers.Settings.RefreshToken;
            }

            NavigationPage.SetHasNavigationBar(this, false);
            Title = PodoChallenge.Resources.AppResource.Home;


            TeamContainerView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushAsync(new TeamRankingPage());
                }),
                NumberOfTapsRequired = 1
            });

            SettingsButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushAsync(new AboutPage());
                }),
                NumberOfTapsRequired = 1
            });

            // Refresh tap: spin the button, wait for a fresh step read, then queue the send, user
            // load and team load.
            RefreshButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // If a spin is already running, the tap skips the animation but still goes
                        // on to read and send steps.
                        if (!RefreshButton.AnimationIsRunning("RotateTo"))
                        {
                            // The spin is awaited, so the step read starts only after the
                            // two-second rotation ends.
                            await RefreshButton.RotateTo(720, 2000);
                        }

                        await GetStepCount();
                        // Each call is queued on its own. All three are async void, so they run
                        // side by side and none waits for another to finish.
                        Device.BeginInvokeOnMainThread(SendUserStep);
                        Device.BeginInvokeOnMainThread(GetUserData);
                        Device.BeginInvokeOnMainThread(GetTeamData);

                        // Puts the rotation back so the next RotateTo(720) has distance to turn;
                        // if it stayed at 720, that call would not move the button.
                        RefreshButton.Rotation = -720;

                        string curentText = AverageStepLabelDescriptionLabel.Text;

                        // string.Format changes the text only if the current text still holds a
                        // placeholder such as {0}. AverageTotalSteps is read before the queued
                        // team load has finished.
                        AverageStepLabelDescriptionLabel.Text = string.Format(curentText, homeViewModel.AverageTotalSteps);
                    });
                }),
                NumberOfTapsRequired = 1
            });

            MyBadgesButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushAsync(new UserBadgesPage());
                }),
                NumberOfTapsRequired = 1
            });

            // Tapping the yesterday overlay hides it. ShowYesterdayData is the only place that
            // shows it again.
            YesterdayContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    YesterdayContent.IsVisible = false;
                    YesterdayContainer.IsVisible = false;
                }),
                NumberOfTapsRequired = 1
            });

            // The ranking page opens only after a participant has loaded; until then the tap does
            // nothing.
            GraphContainerView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (homeViewModel.Participant != null)
                    {
                        var rankingUserViewModel = new RankingUserViewModel(homeViewModel.Participant);
                        Navigation.PushAsync(new RankingPage(rankingUserViewModel));
                    }
                }),
                NumberOfTapsRequired = 1
            });

            StepInfoCounter.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new NavigationPage(new GoogleFitInfoPage()));
                }),
                NumberOfTapsRequired = 1
            });

            // All four registrations use this page as the recipient. SendUserStep removes them
            // together before it leaves the page.
            Messenger.Default.Register<RefreshTeamDataMessage>(this, RefreshTeamContainer);
            Messenger.Default.Register<RefreshUserDataMessage>(this, RefreshUserContainer);
            Messenger.Default.Register<RefreshStepMessage>(this, RefreshStep);

            Messenger.Default.Register<RefreshStepTokenMessage>(this, RefreshStepFromToken);

            // The loader stays visible until a user update arrives with IsLoading false, or until
            // a failed user or team load is dismissed with the offline choice.
            UserLoaderIndicator.IsVisible = true;
            // Reads the steps on the UI thread without blocking it. OnAppearing waits for the read,
            // so today's count and the stored IDs are in place before the first send.
            firstStepCount = GetStepCount();

            // Runs on every construction and replaces any daily reminders scheduled earlier.
            SetScheduledNotifications();
        }

        /// <summary>
        /// Slides both cards back up. It waits 500 ms, then moves the team card, and 300 ms later
        /// the graph card. OnAppearing calls it through Task.Run, so the delay runs off the UI
        /// thread and the moves are sent back to the main thread.
        /// </summary>
        private async Task AnimateContainer()
        {
            await Task.Delay(500);

            Device.BeginInvokeOnMainThread(async () => 
            {

                // The check is done by animation name. It avoids starting a second slide while the
                // constructor's 250 ms slide-down or an earlier slide-up is still moving the card.
                if (!TeamContainerView.AnimationIsRunning("TranslateTo"))
                {
                    TeamContainerView.TranslateTo(0, 0, 550);
                }

                await Task.Delay(300);

                if (!GraphContainerView.AnimationIsRunning("TranslateTo"))
                {
                    GraphContainerView.TranslateTo(0, 0, 550);
                }

            });

        }

        /// <summary>
        /// Handles RefreshStepMessage only while the view model reports IsSync; otherwise the
        /// message is ignored. Unlike the button, it always spins and does not check for a running
        /// rotation.
        /// </summary>
        public void RefreshStep(RefreshStepMessage msg)
        {
            if (homeViewModel.IsSync)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await RefreshButton.RotateTo(720, 2000);

                    // Picks up the tokens that settings hold now, not the ones copied in the
                    // constructor.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        Helpers.Settings.IsAndroid = true;
                        homeViewModel.IsAndroid = true;
                        homeViewModel.AccessToken = Helpers.Settings.AccessToken;
                        homeViewModel.RefreshToken = Helpers.Settings.RefreshToken;
                    }

                    // Awaited so today's count and the stored IDs are on the view model before the
                    // send is queued.
                    await GetStepCount();
                    Device.BeginInvokeOnMainThread(SendUserStep);
                    Device.BeginInvokeOnMainThread(GetUserData);
                    Device.BeginInvokeOnMainThread(GetTeamData);
                    RefreshButton.Rotation = -720;

                });
            }
        }

        /// <summary>
        /// Same sequence as RefreshStep, but without the IsSync check, so every token message leads
        /// to a new read and send.
        /// </summary>
        public void RefreshStepFromToken(RefreshStepTokenMessage msg)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await RefreshButton.RotateTo(720, 2000);

                if (Device.RuntimePlatform == Device.Android)
                {
                    Helpers.Settings.IsAndroid = true;
                    homeViewModel.IsAndroid = true;
                    homeViewModel.AccessToken = Helpers.Settings.AccessToken;
                    homeViewModel.RefreshToken = Helpers.Settings.RefreshToken;
                }

                await GetStepCount();
                Device.BeginInvokeOnMainThread(SendUserStep);
                Device.BeginInvokeOnMainThread(GetUserData);
                Device.BeginInvokeOnMainThread(GetTeamData);
                RefreshButton.Rotation = -720;

            });
        }

        /// <summary>
        /// Runs on every appearance, including a return from a pushed page. The whole load is
        /// skipped while the view model reports IsSync.
        /// </summary>
        protected override async void OnAppearing()
        {

            base.OnAppearing();
            // Not awaited, so loading starts while the cards are still sliding in.
            Task.Run(async () => await AnimateContainer());
            if (!homeViewModel.IsSync)
            {
                // The same task is awaited each time. After the first read it is already complete,
                // so later appearances do not read steps again here.
                await firstStepCount;

                // Example: if the last sync was yesterday and this is not a first install, the
                // summary is queued. A successful SendUserStep sets SyncDate to today, so later
                // appearances that day skip it.
                if (Helpers.Settings.SyncDate.Date != DateTime.Today.Date && !isFirstInstall)
                {
                    Device.BeginInvokeOnMainThread(ShowYesterdayData);
                }

                try
                {
                    // If the event fetch or reading its dates throws, the error is only written to
                    // the console and the stored event dates keep their previous values.
                    await homeViewModel.GetEvent();

                    // Only the date is kept, at midnight and marked UTC.
                    Helpers.Settings.EventStartDate = DateTime.SpecifyKind(homeViewModel.CurrentEvent.dateStart.Date, DateTimeKind.Utc);
                    Helpers.Settings.EventEndDate = DateTime.SpecifyKind(homeViewModel.CurrentEvent.dateEnd.Date, DateTimeKind.Utc);

                }
                catch (Exception)
                {
                    System.Console.Write("The app is offline");
                }

                try
                {
                    // These calls only queue work on the main thread, so this catch does not see
                    // failures inside the three methods; each method handles its own errors.
                    Device.BeginInvokeOnMainThread(SendUserStep);
                    Device.BeginInvokeOnMainThread(GetUserData);
                    Device.BeginInvokeOnMainThread(GetTeamData);
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Shows nothing when yesterday's count is zero.
        /// </summary>
        private void ShowYesterdayData()
        {
            if (homeViewModel.YesterdayStepsNumber != 0)
            {
                YesterdayContainer.IsVisible = true;
                YesterdayContent.IsVisible = true;
                // Starts at scale 0 so the ScaleTo call at the end makes the card grow in over 280
                // ms.
                YesterdayContent.Scale = 0;

                YesterdayStepLabel.Text = homeViewModel.YesterdayStepsNumber.ToString();

                // Only a positive difference counts as better. Example: difference 0 or -300 with
                // 5000 steps yesterday gives the negative text filled with "5000", no up arrow and
                // the blue background.
                if (homeViewModel.DiffStepsNumber > 0)
                {
                    DifferenceLabel.Text = string.Format(PodoChallenge.Resources.AppResource.PositifYesterdayText, homeViewModel.DiffStepsNumber);
                }
                else
                {
                    DifferenceLabel.Text = string.Format(PodoChallenge.Resources.AppResource.NegatifYesterdayText, homeViewModel.YesterdayStepsNumber.ToString());
                }

                upImage.IsVisible = (homeViewModel.DiffStepsNumber > 0);
                DifferenceContainer.BackgroundColor = homeViewModel.DiffStepsNumber > 0 ? Color.FromHex("93C950") : Color.FromHex("01AACD");

                YesterdayContent.ScaleTo(1, 280);
            }
        }

        /// <summary>
        /// Runs on each team message, but does nothing while it is still loading. It reads Site and
        /// CurrentEvent, so the view model must hold them when the finished message arrives.
        /// </summary>
        private void RefreshTeamContainer(RefreshTeamDataMessage msg)
        {
            if (!msg.IsLoading)
            {
                // Saves country ID and site name. GetStepCount copies CountryID back onto the view
                // model before later sends.
                Helpers.Settings.CountryID = homeViewModel.Site.countryID.ToString();
                Helpers.Settings.SiteName = homeViewModel.Site.name;

                // An event starting today or earlier shows the team average. A later start hides
                // the counts and shows the start date, formatted with the pattern from the
                // resources.
                if (homeViewModel.CurrentEvent.dateStart.Date <= DateTime.Today.Date)
                {
                    TotalStepsTeam.Text = homeViewModel.AverageTotalSteps;
                    WorldAverageLabel.IsVisible = true;
                    // The description is filled with the team total just written to
                    // TotalStepsTeam.
                    AverageStepLabelDescriptionLabel.Text = string.Format(PodoChallenge.Resources.AppResource.AverageStepLabelDescription, TotalStepsTeam.Text);
                    AverageStepLabelDescriptionLabel.IsVisible = true;

                    EventStartMessage.IsVisible = false;
                    CountLabelStep.IsVisible = true;
                    CountStepLabel.IsVisible = true;

                }
                else
                {
                    TotalStepsTeam.IsVisible = false;
                    CountLabelStep.IsVisible = false;
                    CountStepLabel.IsVisible = false;
                    WorldAverageLabel.IsVisible = false;
                    AverageStepLabelDescriptionLabel.IsVisible = false;
                    EventStartMessage.Text  = PodoChallenge.Resources.AppResource.StartChallenge + homeViewModel.CurrentEvent.dateStart.Date.ToString(PodoChallenge.Resources.AppResource.DateTimeString);
                    EventStartMessage.IsVisible = true;

                }

                // Pulses both cards once the team data is shown.
                Device.BeginInvokeOnMainThread(AnimateButtons);

            }
        }

        /// <summary>
        /// Runs on each user message, but does nothing while it is still loading. Once done it
        /// writes the average or start-date text, schedules iOS reminders, hides the loader and
        /// redraws the week chart.
        /// </summary>
        private void RefreshUserContainer(RefreshUserDataMessage msg)
        {
            if (!msg.IsLoading)
            {

                if (homeViewModel.CurrentEvent.dateStart.Date <= DateTime.Today.Date)
                {
                    // Example: avgStep 4200 gives AverageDotLabel followed by "4200", a space and
                    // the Steps text.
                    AverageLabel.Text = PodoChallenge.Resources.AppResource.AverageDotLabel + homeViewModel.Participant.avgStep.ToString() + " " + PodoChallenge.Resources.AppResource.Steps;
                }
                else
                {
                    // The start reminder is scheduled only on iOS and only before the event
                    // starts. The end reminder below is scheduled on iOS every time.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        SetScheduledEventNotif();
                    }
                    AverageLabel.Text = PodoChallenge.Resources.AppResource.StartChallenge + homeViewModel.CurrentEvent.dateStart.Date.ToString(PodoChallenge.Resources.AppResource.DateTimeString);
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    SetScheduledEventENDNotif();
                }
                
                UserLoaderIndicator.IsVisible = false;
                Device.BeginInvokeOnMainThread(async () =>
                {

                  // No chart is drawn when the view model has no week data.
                  var curentWeekDatas = homeViewModel.GraphDatas;
                  if (curentWeekDatas != null)
                  {
                    var entries = new List<Microcharts.Entry>();
                    int i = 0;
                    foreach (var item in curentWeekDatas)
                    {
                      // At most seven bars are drawn. Example: with nine items, items 7 and 8 are
                      // skipped, but i still counts them.
                      if (i <= 6)
                      {
                        // The step string is parsed with the current culture; a value that is not
                        // a number throws here.
                        Microcharts.Entry entry = new Microcharts.Entry(float.Parse(item.Step))
                        {
                          Label = item.Day,
                          ValueLabel = item.Step,
                          Color = SkiaSharp.SKColor.Parse(colors[i]),
                          TextColor = SkiaSharp.SKColor.Parse("#636B70")
                        };
                        entries.Add(entry);
                      }

                      i++;
                    }

                    // The bars animate over 1300 ms with 25-point labels.
                    var chart = new BarChart
                    {
                      Entries = entries,
                      AnimationDuration = new TimeSpan(0, 0, 0, 0, 1300),
                      LabelTextSize = 25,
                      LabelColor = SkiaSharp.SKColor.Parse("#404040"),
                      Typeface = SkiaSharp.SKTypeface.FromFamilyName("San Francisco", SkiaSharp.SKTypefaceStyle.Normal)
                    };

                    chartView.Chart = chart;
                  }

                });
            }
        }

        /// <summary>
        /// Waits 800 ms, then asks the view model for team data; the result is shown through
        /// RefreshTeamDataMessage. On failure the user can retry, which queues the whole method
        /// again including the delay.
        /// </summary>
        private async void GetTeamData()
        {
            try
            {
                await Task.Delay(800);
                await homeViewModel.GetTeam();
            }
            catch (Exception)
            {
                // Any failure offers a retry.
                var retry = await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, PodoChallenge.Resources.AppResource.Retry, PodoChallenge.Resources.AppResource.OffLine);
                if (retry)
                {
                    Device.BeginInvokeOnMainThread(GetTeamData);
                }
                else
                {
                    // The offline choice shows a team total of "0", hides the loader and draws the
                    // chart from whatever week data is already held.
                    TotalStepsTeam.Text = "0";
                    UserLoaderIndicator.IsVisible = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                      var curentWeekDatas = homeViewModel.GraphDatas;
                      if (curentWeekDatas != null)
                      {
                        var entries = new List<Microcharts.Entry>();
                        int i = 0;
                        // Unlike RefreshUserContainer, this loop draws one bar for each item, with
                        // no limit of seven.
                        foreach (var item in curentWeekDatas)
                        {
                          Microcharts.Entry entry = new Microcharts.Entry(float.Parse(item.Step))
                          {
                            Label = item.Day,
                            ValueLabel = item.Step,
                            Color = SkiaSharp.SKColor.Parse(colors[i]),
                            TextColor = SkiaSharp.SKColor.Parse("#404040")
                          };
                          entries.Add(entry);
                          i++;

                        }

                        var chart = new BarChart
                        {
                          Entries = entries,
                          AnimationDuration = new TimeSpan(0, 0, 0, 0, 1300),
                          LabelTextSize = 25,
                          LabelColor = SkiaSharp.SKColor.Parse("#404040"),
                          Typeface = SkiaSharp.SKTypeface.FromFamilyName("San Francisco", SkiaSharp.SKTypefaceStyle.Normal)
                        };

                        chartView.Chart = chart;
                      }

                    });
                }
            }
        }

        /// <summary>
        /// The participant result arrives through RefreshUserDataMessage. Any failure offers a
        /// retry.
        /// </summary>
        private async void GetUserData()
        {
            try
            {
                await homeViewModel.GetParticipant();
            }
            catch (Exception)
            {
                var retry = await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, PodoChallenge.Resources.AppResource.Retry, PodoChallenge.Resources.AppResource.OffLine);
                if (retry)
                {
                    Device.BeginInvokeOnMainThread(GetUserData);
                }
                else
                {
                    // The offline choice hides the loader and redraws the week chart from data
                    // already held.
                    UserLoaderIndicator.IsVisible = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var curentWeekDatas = homeViewModel.GraphDatas;
                        if (curentWeekDatas != null)
                        {
                        var entries = new List<Microcharts.Entry>();
                        int i = 0;
                        foreach (var item in curentWeekDatas)
                        {
                            Microcharts.Entry entry = new Microcharts.Entry(float.Parse(item.Step))
                            {
                              Label = item.Day,
                              ValueLabel = item.Step,
                              Color = SkiaSharp.SKColor.Parse(colors[i])
                            };
                            entries.Add(entry);
                                i++;

                            }

                        // This chart uses default settings: no custom animation time, label size,
                        // colours or typeface.
                        var chart = new BarChart
                        {
                          Entries = entries
                        };

                        chartView.Chart = chart;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// For a known user, passes the stored sync date as LastSyncDate, sends the steps, then
        /// moves SyncDate to today. If the send throws, SyncDate stays as it was, so the next send
        /// uses the older date again. A user ID of "0" instead leads to the login page.
        /// </summary>
        private async  void SendUserStep()
        {
            try
            {
                if (Helpers.Settings.UserID != "0")
                {
                    homeViewModel.LastSyncDate = Helpers.Settings.SyncDate;
                    await homeViewModel.SendUserSteps();

                    // Keeps today's local date at 00:00 and marks it UTC without converting it.
                    // Example: a send at 15:40 stores that day at 00:00.
                    Helpers.Settings.SyncDate = DateTime.SpecifyKind(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0), DateTimeKind.Utc);

                }
                else
                {
                    // Login is opened with IsFromBug set, after the case is recorded as an
                    // analytics event.
                    var initViewModel = new InitViewModel();
                    initViewModel.IsFromBug = true;

                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent("User with id = 0 => USERNAME : " + Helpers.Settings.Username);

                    // MinValue never equals today, and the user fields are emptied, so nothing
                    // from the old account is reused.
                    Helpers.Settings.SyncDate = DateTime.MinValue;
                    Helpers.Settings.IsSync = false;
                    Helpers.Settings.Username = string.Empty;
                    Helpers.Settings.UserID = string.Empty;
                    Helpers.Settings.TeamName = string.Empty;
                    Helpers.Settings.TeamID = string.Empty;
                    Helpers.Settings.SiteName = string.Empty;
                    Helpers.Settings.SiteID = string.Empty;
                    Helpers.Settings.CountryName = string.Empty;
                    Helpers.Settings.CountryID = string.Empty;
                    // Inserts the login page under this one and then pops, so Back cannot return
                    // to the home page. The popped page stops listening to the messages first.
                    Messenger.Default.Unregister(this);
                    Navigation.InsertPageBefore(new LoginPage(initViewModel), this);
                    // Nothing in this method runs after the pop, so the continuation does not need
                    // the UI thread.
                    await Navigation.PopAsync().ConfigureAwait(false);

                }
                
            }
            catch (Exception)
            {
                // Retry queues the whole method again. The offline choice leaves settings and
                // SyncDate unchanged.
                var retry = await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, PodoChallenge.Resources.AppResource.Retry, PodoChallenge.Resources.AppResource.OffLine);
                if (retry)
                {
                    Device.BeginInvokeOnMainThread(SendUserStep);
                }
            }
        }

        /// <summary>
        /// Reads today's steps through the view model, appends a log entry, shows the count and
        /// copies the user, site and country IDs from settings onto the view model. Callers await
        /// it before queuing SendUserStep, so the send uses fresh IDs and counts.
        /// </summary>
        private async Task GetStepCount()
        {
            await homeViewModel.GetSteps();
      
            var stepCount = homeViewModel.TodayStepsNumber.ToString();

            // Each read adds an entry ending in ";" to the stored log, which keeps growing. "hh"
            // is a 12-hour clock with no AM or PM marker.
            Helpers.Settings.LogText += DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss") + homeViewModel.StringWeekLog + ";";

            // This sets a label, so callers run it from the constructor or from code already on
            // the main thread.
            CountStepLabel.Text = stepCount;

            homeViewModel.ParticipantID = Helpers.Settings.UserID;
            homeViewModel.SiteID = Helpers.Settings.SiteID;
            homeViewModel.CountryID = Helpers.Settings.CountryID;

        }

        /// <summary>
        /// Cancels the fifteen daily reminder IDs, builds a list of fifteen title and text pairs,
        /// and schedules some of them at 9:00 on later days. Scheduling happens only in the month
        /// and year fixed in the condition below.
        /// </summary>
        private void SetScheduledNotifications()
        {
            

            // Cancels IDs from NotificationID to NotificationID plus 14 before anything is shown
            // again.
            for (int i = 0; i < 15; i++)
            {
                Plugin.LocalNotifications.CrossLocalNotifications.Current.Cancel(NotificationID + i);
            }

            var helloMessage = "Hello " + Helpers.Settings.Username + " !";


            // Each pair holds a title and a text. Titles switch between the greeting and
            // DidYouKnow for the first twelve, then the last three all use the greeting.
            List<Tuple<string, string>> MessageList = new List<Tuple<string, string>>();
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification1));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification2));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification3));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification4));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification5));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification6));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification7));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification8));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification9));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification10));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification11));
            MessageList.Add(new Tuple<string, string>(PodoChallenge.Resources.AppResource.DidYouKnow, PodoChallenge.Resources.AppResource.Notification12));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification13));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification14));
            MessageList.Add(new Tuple<string, string>(helloMessage, PodoChallenge.Resources.AppResource.Notification15));

            if (DateTime.Now.Day >= 1 && DateTime.Now.Month == 12 && DateTime.Now.Year == 2019)
            {
                // Example: on day 1, dayNumb is -1 and becomes 1, so messages 0 to 13 go out from
                // tomorrow to 14 days ahead. On day 5, dayNumb is 3, so messages 3 to 13 go out
                // from today to 10 days ahead. From day 16 on nothing is scheduled.
                int dayNumb = DateTime.Now.Day - 2;

                if(dayNumb < 0)
                {
                    dayNumb = Math.Abs(dayNumb);
                    for (int i = 0; i < 14; i++)
                    {
                        Plugin.LocalNotifications.CrossLocalNotifications.Current.Show(MessageList[i].Item1, MessageList[i].Item2, NotificationID + i, DateTime.Today.Date.AddDays(i + dayNumb).AddHours(9));
                    }
                } 
                else
                {
                    for (int i = dayNumb; i < 14; i++)
                    {
                        Plugin.LocalNotifications.CrossLocalNotifications.Current.Show(MessageList[i].Item1, MessageList[i].Item2, NotificationID + i, DateTime.Today.Date.AddDays(i - dayNumb).AddHours(9));
                    }
                }
            }

        }

        /// <summary>
        /// Replaces the start reminder with one at 8:00 on the event's start date, using the stored
        /// user name.
        /// </summary>
        private void SetScheduledEventNotif()
        {
            Plugin.LocalNotifications.CrossLocalNotifications.Current.Cancel(EventNotificationID);

            var helloMessage = "Hey " + Helpers.Settings.Username + " !";

            Plugin.LocalNotifications.CrossLocalNotifications.Current.Show(helloMessage, PodoChallenge.Resources.AppResource.StartWalkingChallenge, EventNotificationID, homeViewModel.CurrentEvent.dateStart.Date.AddHours(8));
        }

        /// <summary>
        /// Replaces the end reminder with one at 8:00 on the day before the event's end date.
        /// </summary>
        private void SetScheduledEventENDNotif()
        {
            Plugin.LocalNotifications.CrossLocalNotifications.Current.Cancel(EventNotificationID + 1);

            var helloMessage = "Hey " + Helpers.Settings.Username + " !";

            Plugin.LocalNotifications.CrossLocalNotifications.Current.Show(helloMessage, PodoChallenge.Resources.AppResource.EndWalkingChallenge, EventNotificationID + 1, homeViewModel.CurrentEvent.dateEnd.Date.AddDays(-1).AddHours(8));
        }
        

        /// <summary>
        /// Each card grows to 1.1 over 170 ms and shrinks back over 130 ms. The steps are awaited,
        /// so the team card finishes before the graph card starts. A card that is already scaling
        /// is skipped.
        /// </summary>
        private async void AnimateButtons()
        {
            if (!TeamContainerView.AnimationIsRunning("ScaleTo"))
            {
                    await TeamContainerView.ScaleTo(1.1f, 170);
                    await TeamContainerView.ScaleTo(1, 130);
            }

            if (!GraphContainerView.AnimationIsRunning("ScaleTo"))
            {
                    await GraphContainerView.ScaleTo(1.1f, 170);
                    await GraphContainerView.ScaleTo(1, 130);
            }




        }
    }
}
