/*
 * Integration tests that drive the game client through a scripted Player whose command strings
 * ("click X", "type X text", "drag X target", "wait seconds", "screen") each return a text dump of
 * the screen, which the assertions search for labelled lines. Store and news tests seed the
 * billing and Parse sides before the menu starts. Multiplayer tests pair the player with a second
 * SentinelsClient that the test drives itself, and Pump alternates that client's Service with
 * player frames so each side sees the other's messages. Room setup builds up through the helpers
 * Bob, JoinBobsRoom, TwoPlayerGame and PlayAlicesHeroes, which later tests call in that order.
 * Static state such as the Photon cloud, the sign-in and saved Parse objects is reached through
 * static calls, so Dispose clears the cloud and the news tests allow for leftovers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.View;
using Parse;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The client's online jobs played through the player on their stand-ins: the DLC store on the billing stand-in,
    /// news and weekly one-shots on the Parse stand-in, multiplayer on the Photon stand-in.
    /// </summary>
    public class OnlineServicesTests : IDisposable
    {
        /// <summary>After each test: the Photon stand-in's cloud (its clients and rooms) and the rooms' past players
        /// are cleared, so no room of one test shows in the next one's list.</summary>
        public void Dispose()
        {
            // Clearing the cloud drops every client and room the previous test created, so the
            // next test's lobby starts empty.
            ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient.ResetCloudForTest();
            // This is a static set reached through the class, not through an instance, so it
            // outlives each test object and has to be emptied by hand.
            MultiplayerManager.PlayersEverInCurrentRoom.Clear();
        }

        /// <summary>
        /// Every test builds its player through this helper, with the same "online-tests" folder
        /// name and fastest set to false.
        /// </summary>
        static Player NewPlayer() { return TestPlayer.New(TestPlayer.NewFolder("online-tests"), fastest: false); }

        [Fact]
        public void TheStoreListsTheCatalogueAndABuyAnsweredUnpaidOrARestoreLeavesTheDeckLocked()
        {
            Player player = NewPlayer();
            // The main menu shows no full-game purchase button at all in this build.
            Assert.DoesNotContain("BuyFullGameButton", player.Start("MainMenu"));
            string store = player.Run("click StoreButton");
            // Cell #2 is Expansion Pack 2, but the description still shows Expansion Pack 1, so
            // the first product is selected until another cell is clicked.
            Assert.Contains("[ProductCellPrefab(Clone)#2] \"Expansion Pack 2\"", store);
            Assert.Contains("DescriptionLabel: Expansion Pack 1: 13 heroes, 7 villains and 6 environments.", store);
            Assert.Contains("PriceLabel: $2.99", player.Run("click ProductCellPrefab(Clone)#2"));
            store = player.Run("click BuyButton");
            // A purchase that fails keeps the Buy button, which shows the pack is still not owned.
            Assert.Contains("StatusLabel: Transaction failed.", store);
            Assert.Contains("[BuyButton] \"buy\"", store);
            store = player.Run("click RestorePurchasesButton");
            Assert.Contains("PriceLabel: $2.99", store);
            Assert.Contains("[BuyButton] \"buy\"", store);
            player.Run("click BackButton");
            player.Run("click NewGameButton");
            // NotNowButton dismisses the prompt shown before setup; the deck list that follows has
            // base-game Baron Blade but not Ambuscade, a deck the next test ties to
            // expansionpack2.
            string setup = player.Run("click NotNowButton");
            Assert.Contains("BaronBlade/TitleLabel", setup);
            Assert.DoesNotContain("Ambuscade/", setup);
        }

        [Fact]
        public void AnOwnedExpansionsDecksAreInTheSetup()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            // The mark is set after the menu starts but before New Game, so the setup screen reads
            // ownership when it opens rather than at start-up.
            Unibiller.MarkOwnedForTest("expansionpack2");
            player.Run("click NewGameButton");
            string setup = player.Run("click NotNowButton");
            Assert.Contains("Ambuscade/TitleLabel: ambuscade", setup);
            Assert.DoesNotContain("AkashBhuta/", setup);
        }

        /// <summary>
        /// With no buildKey the item fits every build. With buildKey "minBuild" and build 1 the
        /// item gets minBuild = 1, a lower bound the news filter compares with the app's version
        /// code.
        /// </summary>
        static void SaveNews(string title, string buildKey = null, int build = 0)
        {
            ParseObject item = new ParseObject("NewsItem");
            item["title"] = title;
            item["description"] = "about " + title;
            item["weight"] = 1;
            item["buttonTitle"] = "read " + title;
            // The button URL is derived from the title, so a test that reads the shown heading can
            // rebuild the URL the web panel should open.
            item["buttonURL"] = "https://news.example/" + title;
            if (buildKey != null) item[buildKey] = build;
            // The returned task is not awaited; the tests read the news straight after saving it.
            item.SaveAsync();
        }

        /// <summary>The main menu's news, then after each of some clicks of next (the stand-in's store keeps what
        /// other tests saved, so the news shown are looked for among all of them).</summary>
        static string AllNews(Player player)
        {
            string screens = player.Start("MainMenu");
            // The start screen plus six clicks of next gives seven screens concatenated into one
            // string, so an assertion passes if the item appears on any of them.
            for (int i = 0; i < 6; i++) screens += player.Run("click NextNewsButton");
            return screens;
        }

        [Fact]
        public void NewsFittingThisBuildIsShownWithNextAndAction()
        {
            SaveNews("alpha");
            SaveNews("beta", "minBuild", 1);
            Player player = NewPlayer();
            string screens = AllNews(player);
            Assert.Contains("NewsHeadingLabel: alpha", screens);
            Assert.Contains("NewsDescriptionLabel: about beta", screens);
            // The heading is read from whatever item is showing now, because leftover items from
            // other tests make the order unknown.
            string title = System.Text.RegularExpressions.Regex.Match(player.Run("screen"), "NewsHeadingLabel: (.*)").Groups[1].Value;
            Assert.Contains("[NewsButton] \"read " + title + "\"", player.Run("screen"));
            Assert.Contains("[CloseWebButton] \"close\"", player.Run("click NewsButton"));
            // The web view component on NewsWebPanel is checked directly, since its URL does not
            // appear in the screen dump.
            Assert.Equal("https://news.example/" + title, UnityEngine.GameObject.Find("NewsWebPanel").GetComponent<UniWebView>().url);
            // Closing the web panel must remove its close button from the screen.
            Assert.DoesNotContain("CloseWebButton", player.Run("click CloseWebButton"));
        }

        [Fact]
        public void ANewsItemOutsideThisBuildsRangeIsLeftOut()
        {
            SaveNews("old", "maxBuild", CurrentBundleVersion.versionCode - 1);
            SaveNews("future", "minBuild", CurrentBundleVersion.versionCode + 1);
            SaveNews("current", "maxBuild", CurrentBundleVersion.versionCode);
            string screens = AllNews(NewPlayer());
            Assert.Contains("NewsHeadingLabel: current", screens);
            Assert.DoesNotContain("NewsHeadingLabel: old", screens);
            Assert.DoesNotContain("NewsHeadingLabel: future", screens);
        }

        /// <summary>
        /// Builds a one-week periodical whose scenario has one villain, three heroes, one
        /// environment and seed 1. The window starts daysAgo days back and ends 7 − daysAgo days
        /// ahead. daysAgo 8 gives a window that closed a day ago; daysAgo 1 gives one open for six
        /// more days.
        /// </summary>
        static void SavePeriodical(string title, int daysAgo)
        {
            ParseObject scenario = new ParseObject("Scenario");
            scenario["villains"] = new List<object> { "BaronBlade" };
            scenario["heroes"] = new List<object> { "Bunker", "Fanatic", "TheWraith" };
            scenario["environments"] = new List<object> { "Megalopolis" };
            scenario["randomSeed"] = 1;
            ParseObject periodical = new ParseObject("Periodical");
            periodical["title"] = title;
            periodical["description"] = "the " + title + " challenge";
            // The scenario is attached as a nested ParseObject, and a single save on the
            // periodical is used for both.
            periodical["scenario"] = scenario;
            periodical["startDate"] = DateTime.UtcNow.AddDays(-daysAgo);
            periodical["endDate"] = DateTime.UtcNow.AddDays(7 - daysAgo);
            periodical.SaveAsync();
        }

        [Fact]
        public void WeeklyOneShotsAreListedAndOnePlaysItsScenario()
        {
            SavePeriodical("last week", 8);
            SavePeriodical("this week", 1);
            Player player = NewPlayer();
            player.Start("MainMenu");
            string screen = player.Run("click PeriodicalGameButton");
            Assert.Contains("TitleLabel: this week", screen);
            Assert.Contains("TimeLabel: Current Issue", screen);
            screen = player.Run("click OlderButton");
            Assert.Contains("TitleLabel: last week", screen);
            Assert.Contains("TimeLabel: Back Issue", screen);
            // NewerButton returns to the current issue, so PlayLocal starts "this week" and not
            // the closed one.
            player.Run("click NewerButton");
            Assert.Contains("StartGameButton] \"start game\"", player.Run("click PlayLocalButton"));
            player.Run("click StartGameButton");
            // StartGameButton is clicked twice, and only the screen after the second click holds
            // the game panels.
            screen = player.Run("click StartGameButton");
            foreach (string panel in new[] { "Villain Panel BaronBlade/", "Hero Panel Bunker/", "Hero Panel Fanatic/", "Hero Panel TheWraith/", "Environment Panel Megalopolis/" })
                Assert.Contains(panel, screen);
        }

        [Fact]
        public void AOneShotWithoutAVillainIsShown()
        {
            ParseObject scenario = new ParseObject("Scenario"), periodical = new ParseObject("Periodical");
            // An empty list, not a missing key, so the listing meets a present but empty villains
            // field.
            scenario["villains"] = new List<object>();
            scenario["heroes"] = new List<object> { "Bunker", "Fanatic", "TheWraith" };
            scenario["environments"] = new List<object> { "Megalopolis" };
            periodical["title"] = "no villain";
            periodical["scenario"] = scenario;
            // Starting a minute back makes the periodical current right away.
            periodical["startDate"] = DateTime.UtcNow.AddMinutes(-1);
            periodical["endDate"] = DateTime.UtcNow.AddDays(7);
            periodical.SaveAsync();
            try
            {
                Player player = NewPlayer();
                player.Start("MainMenu");
                Assert.Contains("TitleLabel: no villain", player.Run("click PeriodicalGameButton"));
                Assert.Empty(player.Errors);
            }
            finally
            {
                // Both objects are deleted even if an assertion fails, so later tests listing
                // periodicals do not meet a scenario with no villain.
                periodical.DeleteAsync();
                scenario.DeleteAsync();
            }
        }
    
        /// <summary>The test's own client, the second player: signed in as Bob and connected to the Photon stand-in.</summary>
        static SentinelsClient Bob(Player player)
        {
            SentinelsClient bob = new SentinelsClient();
            // The nickname string is used as it stands; the room screens show only its last part,
            // "Bob".
            bob.NickName = "g\u001fb2\u001fBob";
            bob.Connect();
            // Connecting completes only over several Service calls, so Bob pumps before joining
            // the lobby and again after it so the room list arrives.
            Pump(player, bob);
            bob.OpJoinLobby(SentinelsClient.DefaultLobby);
            Pump(player, bob);
            return bob;
        }

        /// <summary>Bob opens the room; Alice, signed in, joins it from the room list.</summary>
        static SentinelsClient JoinBobsRoom(Player player, string room)
        {
            player.Start("MainMenu");
            SentinelsClient bob = Bob(player);
            bob.CreateRoom(room, null, null);
            Pump(player, bob);
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            player.Run("click MultiplayerButton");
            player.Run("click " + room);
            // This pump lets the join travel to Bob's client, so on return both clients are in the
            // room.
            Pump(player, bob);
            return bob;
        }

        /// <summary>Frames pass for the player while the test's client takes what reached it.</summary>
        static string Pump(Player player, SentinelsClient bob)
        {
            for (int i = 0; i < 4; i++)
            {
                bob.Service();
                player.Run("wait 0.25");
            }
            return player.Run("screen");
        }

        [Fact]
        public void MultiplayerNeedsASignInThatOnlyATestMakes()
        {
            // Sign-in is set through a static call, so it is cleared explicitly here in case an
            // earlier test signed in.
            GooglePlayGames.PlayGamesPlatform.SignInForTest(null, null);
            Player player = NewPlayer();
            player.Start("MainMenu");
            string menu = player.Run("click MultiplayerButton");
            Assert.Contains("DetailsLabel: Google Play login is required for multiplayer. Please try again.", menu);
            Assert.DoesNotContain("QuickPlayButton", player.Run("click LoginButton"));
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            menu = player.Run("click LoginButton");
            Assert.Contains("NameLabel: Alice", menu);
            Assert.Contains("[QuickPlayButton] \"quick play\"", menu);
        }

        [Fact]
        public void QuickPlayAndACustomGameOpenRoomsTheOtherClientSees()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            SentinelsClient bob = Bob(player);
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            player.Run("click MultiplayerButton");
            string setup = player.Run("click QuickPlayButton");
            // Quick-play room names end in "#" and digits; only the matching part of the label is
            // taken as the room's name.
            string room = System.Text.RegularExpressions.Regex.Match(setup, "RoomNameLabel: (.*#\\d+)").Groups[1].Value;
            Assert.Contains("NameLabel: Alice", setup);
            Assert.Contains("specialMessage: there are no expansion packs installed.", setup);
            Pump(player, bob);
            // RoomInfoList is Bob's lobby view of the rooms, keyed by room name.
            Assert.True(bob.RoomInfoList.ContainsKey(room));
            player.Run("click BackButton");
            Assert.Contains("[CreateGameButton] \"create game\"", player.Run("click CustomGameButton"));
            Assert.Contains("[OpenHandsToggle] \"open hands\" (on)", player.Run("click OpenHandsToggle"));
            string custom = player.Run("click CreateGameButton");
            string name = System.Text.RegularExpressions.Regex.Match(custom, "RoomNameLabel: (.*)").Groups[1].Value;
            Pump(player, bob);
            bob.OpJoinRoom(name);
            Assert.Contains("NameLabel: Bob", Pump(player, bob));
            // Bob reads the toggle from the room's custom properties, which Photon shares with
            // everyone in the room.
            Assert.Equal(true, bob.CurrentRoom.CustomProperties[SentinelsClient.RoomOpenHandsKey]);
        }

        [Fact]
        public void TheRoomListJoinsTheOtherClientsRoom()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            SentinelsClient bob = Bob(player);
            bob.CreateRoom("Bob's Room #7", null, null);
            Pump(player, bob);
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            // The list button is named after the room, while its label replaces " #" with " / ":
            // "Bob's Room #7" is shown as "Bob's Room / 7".
            Assert.Contains("[Bob's Room #7] \"Bob's Room / 7\"", player.Run("click MultiplayerButton"));
            player.Run("click Bob's Room #7");
            string setup = Pump(player, bob);
            Assert.Contains("RoomNameLabel: Bob's Room #7", setup);
            Assert.Contains("NameLabel: Bob", setup);
            Assert.Contains("NameLabel: Alice", setup);
            List<string> heard = new List<string>();
            bob.OnTextChatMessage += m => heard.Add(m.Text);
            player.Run("click ChatButton");
            player.Run("type ChatInput hello bob");
            // No RaiseEventOptions are passed, so by Photon's default the event goes only to the
            // other players. Bob's handler therefore hears Alice's line but not his own.
            bob.OpRaiseEvent(SentinelsClient.TextChatMessageEventCode, new TextChatMessage("hi alice", bob.LocalPlayer.ID).ToHashtable(), true, null);
            // The chat log joins lines in arrival order as "name: text", separated by " | ".
            Assert.Contains("ChatLogLabel: Alice: hello bob | Bob: hi alice", Pump(player, bob));
            Assert.Equal(new[] { "hello bob" }, heard);
        }

        [Fact]
        public void ARemoteAnswerForADecisionThatIsNotPendingIsNotApplied()
        {
            Player player = NewPlayer();
            SentinelsClient bob = JoinBobsRoom(player, "Rule Room #3");
            var answer = new RemoteDecisionAnswer("not-pending", 0, false, false, bob.LocalPlayer.ID, false, false);
            var options = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { Receivers = ExitGames.Client.Photon.LoadBalancing.ReceiverGroup.All };
            // Sending to All means Bob's client receives it too, but the assertions only look at
            // the player's manager.
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnFinalDecisionAnswer, answer.ToHashtable(), true, options);
            Pump(player, bob);
            // A separate local game is made only to hold a real pending decision whose identifier
            // differs from "not-pending".
            Engine.Controller.GameController game = TestGame.Create(new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis" });
            var pending = new Engine.Controller.YesNoDecision(game, (Engine.Controller.HeroTurnTakerController)game.FindTurnTakerController("Bunker"), Engine.Controller.SelectionType.AmbiguousDecision);
            RemoteDecisionManager decisions = MultiplayerManager.Instance.DecisionManager;
            // A null result means no answer matched any of the decisions passed in, and the
            // decision stays open.
            Assert.Null(decisions.ApplyRemoteAnswersToDecisions(new Engine.Controller.IDecision[] { pending }));
            Assert.False(pending.Completed);
            Assert.Contains(decisions.RemoteDecisionAnswers, a => a.DecisionIdentifier == "not-pending");
        }

        /// <summary>Alice (the player) opens a custom room and plays Bunker and The Wraith against Baron Blade in
        /// Megalopolis; Bob (the test's client) joins and asks the room's master for Fanatic. Returns the game view.</summary>
        static string TwoPlayerGame(Player player, out SentinelsClient bob, int seed = 7)
        {
            // The player becomes the room's master client because she creates the room. Bob only
            // joins, then sends his hero request to the master and marks himself ready through the
            // "r" player property.
            player.Start("MainMenu");
            bob = Bob(player);
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            player.Run("click MultiplayerButton");
            player.Run("click CustomGameButton");
            string name = System.Text.RegularExpressions.Regex.Match(player.Run("click CreateGameButton"), "RoomNameLabel: (.*)").Groups[1].Value;
            Pump(player, bob);
            bob.OpJoinRoom(name);
            Pump(player, bob);
            // The random seed goes into the room properties before the game starts; the default 7
            // and the 1 used elsewhere lead to different opening decisions.
            bob.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { SentinelsClient.RoomRandomSeedKey, seed } });
            // These four clicks pick the player's decks. Fanatic is left for Bob's request, and it
            // is asserted next to carry Bob's marker.
            foreach (string deck in new[] { "BaronBlade", "Bunker", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            var toMaster = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { Receivers = ExitGames.Client.Photon.LoadBalancing.ReceiverGroup.MasterClient };
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnRequestStartControllingHero, new ExitGames.Client.Photon.Hashtable { { "h", "Fanatic" } }, true, toMaster);
            bob.LocalPlayer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "r", true } });
            Assert.Contains("Fanatic/PlayerMarkerContainer/PlayerMarkerPrefab(Clone)/NameLabel: Bob", Pump(player, bob));
            Assert.Contains("StartGameButton]", player.Run("click ReadyButton"));
            player.Run("click StartGameButton");
            // As in the one-player start, the game view appears only after the second
            // StartGameButton click. Fanatic, Bob's hero, is then the third hero panel.
            string game = player.Run("click StartGameButton");
            Assert.Contains("heroPanelLocations3/PlayerMarker/NameLabel: Bob", game);
            return game;
        }

        /// <summary>
        /// ReceiverGroup.All includes the sender. Bob's votes and undos sent with it reach his own
        /// client as well as the player's.
        /// </summary>
        static readonly ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions ToAll = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { Receivers = ExitGames.Client.Photon.LoadBalancing.ReceiverGroup.All };

        /// <summary>Alice plays her heroes' first turns up to Fanatic's (Bob's) first card; Bob votes as Alice does
        /// on shared decisions. The final answers Bob hears go into seen.</summary>
        static string PlayAlicesHeroes(Player player, SentinelsClient bob, List<RemoteDecisionAnswer> seen)
        {
            // The handler is added on every call and never removed, so each call adds one more. It
            // records every final answer, and for any vote from the other player it casts a vote
            // with the same identifier and index under Bob's own ID, so shared decisions get both
            // votes.
            bob.OnRemoteDecisionAnswered += (answer, isVote, isFinal) =>
            {
                if (isFinal) seen.Add(answer);
                if (isVote && answer.PlayerID != bob.LocalPlayer.ID)
                    bob.OpRaiseEvent((byte)RemoteGameEvents.OnVoteDecisionAnswer, new RemoteDecisionAnswer(answer.DecisionIdentifier, answer.AnswerIndex, false, false, bob.LocalPlayer.ID, false, false).ToHashtable(), true, ToAll);
            };
            string game = Pump(player, bob);
            // At most eight rounds, stopping once the hint says Fanatic is choosing, which is the
            // first decision that belongs to Bob.
            for (int i = 0; i < 8 && !game.Contains("Fanatic is choosing"); i++)
            {
                // Finds the first Card…/TitleLabel line after the "Drag a card up to play it"
                // prompt. The lazy match over any character but '$' stops at the nearest card.
                System.Text.RegularExpressions.Match drag = System.Text.RegularExpressions.Regex.Match(game, @"Drag a card up to play it[^$]*?\n\s*(Card[A-Za-z]+)/TitleLabel");
                // One action a round, checked in this order: confirm an open confirm panel; on a
                // vote, click the first line that starts with a Card name ending in digits; else
                // drag the card found to the play area; else skip.
                player.Run(game.Contains("ConfirmPanel/Card") ? "click ConfirmButton" : game.Contains("ConfirmButtonLabel: vote") ? "click " + System.Text.RegularExpressions.Regex.Match(game, @"(?m)^(Card\w+?\d+)/").Groups[1].Value : drag.Success ? "drag " + drag.Groups[1].Value + " cardsInPlayArea" : "click skipButton");
                game = Pump(player, bob);
            }
            return game;
        }

        [Fact]
        public void TwoClientsPlayOneGameEachAnsweringForItsOwnHeroes()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            List<RemoteDecisionAnswer> seen = new List<RemoteDecisionAnswer>();
            string game = PlayAlicesHeroes(player, bob, seen);
            Assert.Contains("ActionHintLabel: Fanatic is choosing a card to play...", game);
            // Identifiers count the game's decisions in order, with "1-1" and "1-2" as two parts
            // of the first. The six finals are every decision before Fanatic's.
            Assert.Equal(new[] { "1-1", "1-2", "2", "3", "4", "5" }, seen.Select(a => a.DecisionIdentifier));
            Assert.True(seen[3].Skipped);   // Bunker's power, skipped by Alice's click
            string fanatics = "6";   // Bob's own copy of the game numbers Fanatic's decision the same way
            var toMaster = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { Receivers = ExitGames.Client.Photon.LoadBalancing.ReceiverGroup.MasterClient };
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnDecisionAnswer, new RemoteDecisionAnswer(fanatics, 0, false, false, bob.LocalPlayer.ID, true, false).ToHashtable(), true, toMaster);
            game = Pump(player, bob);
            // Fanatic's cards-in-play count reaching 2 shows that Bob's index-0 answer made a play
            // happen on the player's game.
            Assert.Contains("Hero Panel Fanatic/characterPanelHud/cardsInPlayLabel: 2", game);   // Bob's card played
            Assert.Contains("ActionHintLabel: Fanatic is choosing a power to use...", game);
            Assert.Equal(fanatics, seen.Last().DecisionIdentifier);   // sent back to all as the final answer
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void AListDecisionInARoomShowsItsAnswersWithNoErrorEachFrame()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            // Seed 1 leads the game straight into a decision that lists players as buttons, which
            // the next pump draws frame by frame.
            TwoPlayerGame(player, out bob, 1);
            string game = Pump(player, bob);
            Assert.Contains("Select the 1st player to discard a card", game);
            // Fanatic is the third listed button, because the list follows hero order and Bob's
            // hero is third.
            Assert.Contains("[buttonPrefab(Clone)#3] \"Fanatic\"", game);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void AKickedPlayerLeavesTheRoomAndCannotJoinItAgain()
        {
            Player player = NewPlayer();
            SentinelsClient bob = JoinBobsRoom(player, "Kick Room #2");
            // Bob, the room's master, kicks Alice as KickPlayerFromRoom does: her name into C6, the kick event to her alone.
            ExitGames.Client.Photon.LoadBalancing.Player alice = bob.CurrentRoom.Players.Values.First(p => !p.IsLocal);
            // The property holds just this one nickname; any earlier value under the key is
            // replaced, not appended to.
            bob.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { SentinelsClient.RoomKickedPlayersKey, alice.NickName } });
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnPlayerKicked, null, true, new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { TargetActors = new[] { alice.ID } });
            Pump(player, bob);
            // Only Bob is left in the room after her client handles the kick.
            Assert.Single(bob.CurrentRoom.Players);
            Assert.DoesNotContain("[Kick Room #2]", player.Run("click BackButton"));
            player.Run("click FindGameButton");
            // Typing the room name into the find-game box is enough to try the join; the
            // kicked-players property is what refuses it.
            Assert.Contains("FindGameErrorLabel: Could not join the game because you have been kicked.", player.Run("type RoomNameTextBox Kick Room #2"));
        }

        [Fact]
        public void AnUndoBothPlayersVoteForIsSentToAllAndLoaded()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            Assert.Contains("ActionHintLabel: Fanatic is choosing a card to play...", PlayAlicesHeroes(player, bob, new List<RemoteDecisionAnswer>()));
            List<RemoteUndo> heard = new List<RemoteUndo>();
            bob.OnRemoteUndo += (undo, isVote) => { if (!isVote) heard.Add(undo); };
            // Undo points are listed as buttons named "number undo-…"; the first whose name
            // contains TheWraith is taken. Group 1 is the whole button name.
            string point = System.Text.RegularExpressions.Regex.Match(player.Run("click undoButton"), @"\[(\d+ (undo-[^\]]*TheWraith[^\]]*))\]").Groups[1].Value;
            player.Run("click " + point);
            Pump(player, bob);
            Assert.Empty(heard);   // Alice's vote alone does not carry it
            // The undo key is the button name after its first space, such as the "undo-…" part of
            // "12 undo-…".
            string key = point.Substring(point.IndexOf(' ') + 1);
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnVoteUndo, new RemoteUndo(key, bob.LocalPlayer.ID).ToHashtable(), true, ToAll);
            string game = Pump(player, bob);
            // Exactly one final undo is heard, and it carries the key both players voted for.
            Assert.Equal(key, Assert.Single(heard).UndoFile);
            Assert.Contains("ActionHintLabel: The Wraith, Drag a card up to play it.", game);   // back at her play
        }

        [Fact]
        public void TryAgainOnTheEndGameScreenPlaysAgainOnceBothPlayersVoteForIt()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            Engine.Controller.GameController game = UIGameView.Instance.GameController;
            // GameOver is a coroutine, so it is started on UIGameView on the main thread rather
            // than called from the test thread.
            UnityEngine.UnityRuntime.RunOnMainThread(() => UIGameView.Instance.StartCoroutine(game.GameOver(Engine.Controller.EndingResult.HeroesDestroyedDefeat, "")));
            Assert.Contains("[TryAgainButton] \"try again\"", Pump(player, bob));
            // The end-game screen comes with "go" set to true on the room.
            Assert.Equal(true, bob.CurrentRoom.CustomProperties["go"]);
            Assert.Contains("Grid/PlayerMarkerPrefab(Clone)/NameLabel: Alice", player.Run("click TryAgainButton"));   // her vote
            Pump(player, bob);
            // The player's click sets her "x" property to the byte 2, which Bob reads off her
            // player entry.
            Assert.Equal((byte)2, bob.CurrentRoom.Players.Values.First(p => !p.IsLocal).CustomProperties["x"]);
            // Bob casts the matching vote by setting the same byte value on himself.
            bob.LocalPlayer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "x", (byte)2 } });
            string again = Pump(player, bob);
            Assert.StartsWith("== GameView ==", again);
            Assert.Contains("heroPanelLocations3/PlayerMarker/NameLabel: Bob", again);
            // A null read means the key is gone from the room's properties after the master clears
            // it.
            Assert.Null(bob.CurrentRoom.CustomProperties["go"]);   // cleared by the room's master for all
        }
        [Fact]
        public void APlayerWhoLeavesAGameRejoinsWatchesAndRegainsHerHeroes()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            PlayAlicesHeroes(player, bob, new List<RemoteDecisionAnswer>());
            // The handler runs once per hero she asks back, adding the hero's name to her
            // comma-separated "h" property. Two requests lead to both of her hero panels showing
            // her marker.
            bob.OnRequestRegainControlOfHero += (id, hero, promo) =>   // Bob, now the room's master, hands them back
            {
                ExitGames.Client.Photon.LoadBalancing.Player alice = bob.CurrentRoom.GetPlayer(id);
                alice.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "h", string.Join(",", alice.GetCommaSeparatedProperty("h").Concat(new[] { hero })) } });
            };
            player.Run("click menuButton");
            player.Run("click MainMenuButton");
            Pump(player, bob);
            // Bob alone in the room shows her leaving went through to his client.
            Assert.Single(bob.CurrentRoom.Players);
            Assert.Contains("[AbandonButton] \"abandon\"", player.Run("click MultiplayerButton"));
            // The game rejoined shows Fanatic still choosing, the point PlayAlicesHeroes reached
            // before she left.
            string game = player.Run("click RejoinButton");   // the game as she left it, watched: no hero is hers
            Assert.Contains("ActionHintLabel: Fanatic is choosing a card to play...", game);
            Assert.DoesNotContain("PlayerMarker/NameLabel: Alice", game);
            game = Pump(player, bob);
            Assert.Contains("heroPanelLocations1/PlayerMarker/NameLabel: Alice", game);
            Assert.Contains("heroPanelLocations2/PlayerMarker/NameLabel: Alice", game);
        }

        [Fact]
        public void APlayerWhoLeavesARoomsGameLeavesHisHeroesToWhoeverTakesThemFromTheReassignPanel()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            // Bob leaves the room; the false argument is passed to OpLeaveRoom as it stands.
            bob.OpLeaveRoom(false);
            string panel = Pump(player, bob);
            Assert.Contains("MessageLabel: Bob has left the game. Who will control their heroes?", panel);
            string game = player.Run("click Fanatic");   // the panel's button for his hero
            Assert.Contains("heroPanelLocations3/PlayerMarker/NameLabel: Alice", game);
            // After the choice the message keeps only its first sentence, followed by a newline,
            // and the question is gone.
            Assert.Contains("MessageLabel: Bob has left the game.\n", game);
            Assert.DoesNotContain("MessageLabel", player.Run("click CloseButton"));
            // PlayUntil plays on from the current screen until Fanatic's drag prompt appears, now
            // answered by the player.
            Assert.Contains("ActionHintLabel: Fanatic, Drag a card up to play it.", TestPlayer.PlayUntil(player, player.Run("screen"), "Fanatic, Drag a card"));
            Assert.Contains("Hero Panel Fanatic/characterPanelHud/cardsInPlayLabel: 2", player.Run("drag CardSacrosanctMartyr cardsInPlayArea"));
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void AGameSentForResyncIsLoadedAfterOKAndTheGameIsSentToWhoAsks()
        {
            Player player = NewPlayer();
            SentinelsClient bob;
            TwoPlayerGame(player, out bob);
            List<RemoteDecisionAnswer> seen = new List<RemoteDecisionAnswer>();
            PlayAlicesHeroes(player, bob, seen);
            ExitGames.Client.Photon.Hashtable sent = null;
            // The handler repacks what the player sent under the keys "k", "b" and "d", with the
            // answers as hashtables, so it can be sent back to her as a response.
            bob.OnSyncResponse += (key, id, bytes, answers) => sent = new ExitGames.Client.Photon.Hashtable { { "k", key }, { "b", bytes }, { "d", answers.Select(a => a.ToHashtable()).ToArray() } };
            // The player's actor number is the room's only other key.
            int alice = bob.CurrentRoom.Players.Keys.First(id => id != bob.LocalPlayer.ID);
            var toAlice = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions { TargetActors = new[] { alice } };
            // The request goes to the player alone and carries an undo key string.
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnSyncRequest, "undo-0001-02-01-TheWraith-PlayCard", true, toAlice);
            Pump(player, bob);
            // Her response holds one answer per final answer seen during play, so the count equals
            // seen.Count.
            Assert.Equal(seen.Count, ((ExitGames.Client.Photon.Hashtable[])sent["d"]).Length);   // her game's file, with the answers she applied
            bob.OpRaiseEvent((byte)RemoteGameEvents.OnSyncResponse, sent, true, toAlice);   // sent back as Bob's game
            Assert.Contains("Their game has arrived: press OK to continue from it.", Pump(player, bob));
            // After OK the loaded game is back at The Wraith's Play a Card phase, before Fanatic's
            // turn.
            string game = player.Run("click OKButton");   // from Fanatic's play back to The Wraith's
            Assert.Contains("hudBar/NameLabel: The Wraith", game);
            Assert.Contains("PhaseLabel: Play a Card", game);
        }

        [Fact]
        public void TheConnectedMenuOffersTheProfileAQuickPlayHeroAndACustomOneShot()
        {
            SavePeriodical("custom week", 1);
            Player player = NewPlayer();
            List<string> log = new List<string>();
            // The listener keeps only the message text and ignores the stack and type.
            Action<string, string, UnityEngine.LogType> listen = (text, stack, type) => log.Add(text);
            UnityEngine.UnityRuntime.LogMessageReceived += listen;
            player.Start("MainMenu");
            GooglePlayGames.PlayGamesPlatform.SignInForTest("g1", "Alice");
            player.Run("click MultiplayerButton");
            player.Run("click ProfileButton");
            // The profile button writes its URL to the log rather than opening a browser, so the
            // captured log is checked for that line.
            Assert.Contains("Application.OpenURL: https://support.google.com/plus/answer/1355890", log);
            Assert.Contains("Bunker: Bunker", player.Run("click QuickPlayHeroPopupList"));
            Assert.Contains("[QuickPlayHeroPopupList] \"Bunker\"", player.Run("click Bunker"));
            player.Run("click CustomPeriodicalButton");
            // Choosing a custom periodical makes the created game a fixed scenario, labelled as a
            // weekly one-shot.
            Assert.Contains("FixedScenarioTitleLabel: weekly one-shot:", player.Run("click CreateGameButton"));
            player.Run("click RoomPropertiesButton");
            // The room-properties button logs each property; the "C3" line carries the scenario's
            // villain from SavePeriodical.
            Assert.Contains("C3: BaronBlade", log);
            // The static log event is unsubscribed so later tests do not add to this list.
            UnityEngine.UnityRuntime.LogMessageReceived -= listen;
        }
    }
}
