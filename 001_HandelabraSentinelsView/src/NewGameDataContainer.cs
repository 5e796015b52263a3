/*
 * Holds a new game's setup as it is being built: a villain, a list of heroes, an environment, and
 * a map from turn-taker identifier to variant (promo) identifier. One instance is shared through
 * the static Instance, which CreateInstance replaces. The setup is filled either in one step from
 * a Game, a Scenario or a fixed preset, or piece by piece from cards as the player picks them.
 * Each full configure method starts with ResetIdentifiers. Validate then checks the result and
 * returns an error message, or null when the setup can be played. GetExportScenarioJSON writes it
 * out as scenario JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unibill.Impl;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class NewGameDataContainer : MonoBehaviour
    {
        [NonSerialized]
        public string VillainIdentifier = string.Empty;

        [NonSerialized]
        public List<string> HeroIdentifiers = new List<string>();

        [NonSerialized]
        public string EnvironmentIdentifier = string.Empty;
        
        [NonSerialized]
        public bool IsAdvanced = false;

        [NonSerialized]
        public int? RandomSeed = null;

        [NonSerialized]
        public string PeriodicalObjectID;

        [NonSerialized]
        public Dictionary<string, string> PromoIdentifiers = new Dictionary<string, string>();

        /// <summary>
        /// Set both by CreateInstance and by Awake, and cleared by Destroy only when the object
        /// being destroyed is the current instance.
        /// </summary>
        public static NewGameDataContainer Instance { get; private set; }

        /// <summary>
        /// Builds a new list on each read, ordered villain, heroes, environment. A missing villain
        /// or environment is left out, not added as an empty entry.
        /// </summary>
        public IEnumerable<string> TurnTakerIdentifiers
        {
            get
            {
                List<string> list = new List<string>();
                if (HasVillain)
                {
                    list.Add(VillainIdentifier);
                }

                list.AddRange(HeroIdentifiers);

                if (HasEnvironment)
                {
                    list.Add(EnvironmentIdentifier);
                }

                return list;
            }
        }

        /// <summary>
        /// Set by the tutorial and learn-to-play presets and by ConfigureWithScenario.
        /// ResetIdentifiers does not clear it.
        /// </summary>
        public bool IsTutorial { get; private set; }

        public bool HasVillain
        {
            get
            {
                return !string.IsNullOrEmpty(VillainIdentifier);
            }
        }

        public bool HasEnvironment
        {
            get
            {
                return !string.IsNullOrEmpty(EnvironmentIdentifier);
            }
        }

        /// <summary>
        /// Sets only a lower bound; Validate also rejects more than five heroes.
        /// </summary>
        public bool HasEnoughHeroes
        {
            get
            {
                return HeroIdentifiers.Count >= 3;
            }
        }

        public bool IsFullySpecified
        {
            get
            {
                return HasVillain && HasEnvironment && HasEnoughHeroes;
            }
        }

        /// <summary>
        /// Gives the variant identifier stored for the villain if there is one, otherwise the
        /// identifier with "Character" added. For example, "BaronBlade" with no variant gives
        /// "BaronBladeCharacter".
        /// </summary>
        public string VillainCharacter
        {
            get
            {
                string identifier = VillainIdentifier + "Character";

                if (PromoIdentifiers.ContainsKey(VillainIdentifier))
                {
                    identifier = PromoIdentifiers[VillainIdentifier];
                }

                return identifier;
            }
        }

        public static NewGameDataContainer CreateInstance(bool dontDestroy = false)
        {
            if (Instance != null)
            {
                // Unity destroys objects at the end of the frame, so the old object can still
                // exist briefly beside the new one. Instance is cleared at once so no caller keeps
                // using it.
                UnityEngine.Object.Destroy(Instance.gameObject);

                Instance = null;
            }

            GameObject go = new GameObject("NewGameDataContainer");

            // AddComponent runs Awake, which already sets Instance; this assignment sets the same
            // value again.
            Instance = go.AddComponent<NewGameDataContainer>();

            if (dontDestroy)
            {
                // Keeps the container alive across scene loads, so the setup reaches the scene
                // where the game is played.
                DontDestroyOnLoad(go);
            }

            return Instance;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Destroy()
        {
            if (this == Instance)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Reads the game's turn takers in the order villain first, heroes next, environment last.
        /// With H = 4 and six turn takers, index 0 is the villain, indices 1 to 4 are heroes, and
        /// index 5 is the environment. Variant identifiers are copied for every turn taker that has
        /// one, including the villain and environment. IsTutorial is left unchanged.
        /// </summary>
        public void ConfigureWithGame(Game game)
        {
            ResetIdentifiers();

            VillainIdentifier = game.TurnTakers.First().Identifier;

            EnvironmentIdentifier = game.TurnTakers.Last().Identifier;

            HeroIdentifiers = (from TurnTaker t in game.TurnTakers.Skip(1).Take(game.H) select t.Identifier).ToList();
            IsAdvanced = game.IsAdvanced;

            RandomSeed = game.RandomSeed;

            PeriodicalObjectID = game.PeriodicalObjectID;

            foreach (var tt in game.TurnTakers)
            {
                if (tt.PromoIdentifier != null)
                {
                    PromoIdentifiers[tt.Identifier] = tt.PromoIdentifier;
                }
            }
        }

        public void ConfigureForTutorial()
        {
            ResetIdentifiers();

            VillainIdentifier = "BaronBlade";

            EnvironmentIdentifier = "InsulaPrimalis";

            HeroIdentifiers = new List<string>
            {
                "Legacy",
                "Bunker",
                "TheWraith",
                "Tachyon"
            };

            IsTutorial = true;
        }

        /// <summary>
        /// Same lineup as the tutorial, but the heroes are shuffled with a new System.Random, so
        /// their order can change on each call.
        /// </summary>
        public void ConfigureForLearnToPlayNoTutorial()
        {
            ResetIdentifiers();

            VillainIdentifier = "BaronBlade";

            EnvironmentIdentifier = "InsulaPrimalis";

            HeroIdentifiers = new List<string>
            {
                "Legacy",
                "Bunker",
                "TheWraith",
                "Tachyon"
            };

            HeroIdentifiers.Shuffle(new System.Random());

            IsTutorial = false;
        }

        /// <summary>
        /// Sets the three heroes and the Wraith variant, but leaves IsTutorial, IsAdvanced and
        /// RandomSeed as they were.
        /// </summary>
        public void ConfigureForFixedDemo()
        {
            ResetIdentifiers();

            VillainIdentifier = "Spite";

            EnvironmentIdentifier = "RookCity";

            HeroIdentifiers = new List<string>
            {
                "TheWraith",
                "Expatriette",
                "MrFixer"
            };

            PromoIdentifiers["TheWraith"] = "RookCityWraithCharacter";
        }

        /// <summary>
        /// Clears only the lineup, the variants and PeriodicalObjectID. IsAdvanced, RandomSeed and
        /// IsTutorial keep their earlier values unless the caller sets them.
        /// </summary>
        public void ResetIdentifiers()
        {
            VillainIdentifier = string.Empty;

            EnvironmentIdentifier = string.Empty;

            HeroIdentifiers.Clear();

            PromoIdentifiers.Clear();

            PeriodicalObjectID = null;
        }

        /// <summary>
        /// Drops the variant entries of the current heroes before clearing the list, so the
        /// villain's and environment's variants survive.
        /// </summary>
        public void ClearHeroes()
        {
            foreach (var heroIdentifier in HeroIdentifiers)
            {
                if (PromoIdentifiers.ContainsKey(heroIdentifier))
                {
                    PromoIdentifiers.Remove(heroIdentifier);
                }
            }

            HeroIdentifiers.Clear();
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first message that applies, or null if
        /// none does. Inside a multiplayer room, players who are not the room master get messages
        /// that point to the team leader.
        /// </summary>
        public string Validate()
        {
            string errorMessage = null;

            Debug.Log("Validating: " + TurnTakerIdentifiers.ToRecursiveString(", "));

            // The villain has to be in the list of playable villains, not just non-empty.
            if (string.IsNullOrEmpty(VillainIdentifier)
                || !DLCHelper.AllPlayableVillainIdentifiers.Contains(VillainIdentifier))
            {
                if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsRoomMaster) {
                    errorMessage = "Place a villain in the villain selection area.";
                } else {
                    errorMessage = "The team leader must select a villain.";
                }
            }
            else if (!HeroIdentifiers.All((i) => DLCHelper.AllPlayableHeroIdentifiers.Contains(i)))
            {
                errorMessage = "Place only heroes in the heroes selection area.";
            }
            else if (string.IsNullOrEmpty(EnvironmentIdentifier)
                || !DLCHelper.AllPlayableEnvironmentIdentifiers.Contains(EnvironmentIdentifier))
            {
                if (!MultiplayerManager.IsInRoom || MultiplayerManager.IsRoomMaster) {
                    errorMessage = "Place an environment in the environment selection area.";
                } else {
                    errorMessage = "The team leader must select an environment";
                }
            }
            else if(HeroIdentifiers.Count() < 3 || HeroIdentifiers.Count() > 5)
            {
                // Outside a room the message tells the local player to place heroes; inside a room
                // it asks the players to choose.
                if (!MultiplayerManager.IsInRoom) {
                    errorMessage = "Place three to five heroes in the heroes selection area.";
                } else {
                    errorMessage = "Three to five heroes must be selected by the players.";
                }
            }
            else if(HeroIdentifiers.Distinct().Count() != HeroIdentifiers.Count())
            {
                // Compares identifiers only. Two cards from the same hero deck, for example a base
                // hero and its variant, both give the deck identifier and so count as duplicates.
                errorMessage = "You can't have two versions of the same hero selected.";
            } else if (MultiplayerManager.IsInRoom) {
                bool doKnowController = false;
                if (!doKnowController) {
                    // These checks run only inside a room, after every single-player rule has
                    // passed. They use MultiplayerManager's lists of who controls which heroes,
                    // and the room's list of players.
                    if(MultiplayerManager.GetHeroesControlledByPlayer().Count() == 0) {
                        errorMessage = "Place at least one hero in the hero selection area.";
                    } else if (MultiplayerManager.GetPlayersControllingAnyHeroes().Count() < MultiplayerManager.PlayersInCurrentRoom.Count) {
                        errorMessage = "Each player must select at least one hero.";
                    } else if (!String.IsNullOrEmpty(PeriodicalObjectID)) {
                        // For a periodical game, fewer heroes than the periodical's scenario lists
                        // is rejected. The lookup can return null, in which case this check is
                        // skipped.
                        Periodical periodical = ScenarioManager.GetPeriodicalByID(PeriodicalObjectID);
                        if (periodical != null && HeroIdentifiers.Count() < periodical.Scenario.Heroes.Count()) {
                            errorMessage = "Each hero must be controlled by a player.";
                        }
                    }
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Removes the old villain's variant entry first. That way a plain replacement, or a null
        /// card, falls back to the default "Character" identifier.
        /// </summary>
        public void SetVillainFromCard(Card card)
        {
            var previousVillainIdentifier = VillainIdentifier;
            if (!string.IsNullOrEmpty(previousVillainIdentifier) && PromoIdentifiers.ContainsKey(previousVillainIdentifier))
            {
                PromoIdentifiers.Remove(previousVillainIdentifier);
            }

            string villainIdentifier = string.Empty;

            if (card != null)
            {
                villainIdentifier = card.ParentDeck.Identifier;

                // A promo card records its variant only if the variant is unlocked or a periodical
                // is set. Otherwise the plain deck is used.
                if (card.IsPromoCard && (PromoHelper.IsPromoUnlocked(card.Definition.PromoIdentifier, true) || PeriodicalObjectID != null))
                {
                    PromoIdentifiers[villainIdentifier] = card.Definition.PromoIdentifier;
                }
            }

            VillainIdentifier = villainIdentifier;
        }

        public void SetEnvironmentFromCard(Card card)
        {
            string environmentIdentifier = string.Empty;

            if (card != null)
            {
                environmentIdentifier = card.ParentDeck.Identifier;
            }

            EnvironmentIdentifier = environmentIdentifier;
        }

        /// <summary>
        /// A null card still adds an entry: an empty identifier, which Validate later rejects as
        /// not a hero. An index equal to Count adds at the end; a larger index is ignored and the
        /// hero is appended.
        /// </summary>
        public void AddHeroFromCard(Card card, int? index = null)
        {
            string heroIdentifier = string.Empty;

            if (card != null)
            {
                heroIdentifier = card.ParentDeck.Identifier;

                if (card.IsPromoCard && (PromoHelper.IsPromoUnlocked(card.Definition.PromoIdentifier, true) || PeriodicalObjectID != null))
                {
                    PromoIdentifiers[heroIdentifier] = card.Definition.PromoIdentifier;
                }
                else
                {
                    // A non-promo card clears any variant left over from an earlier pick of the
                    // same hero.
                    if (PromoIdentifiers.ContainsKey(heroIdentifier))
                    {
                        PromoIdentifiers.Remove(heroIdentifier);
                    }
                }
            }

            if (index.HasValue && index.Value <= HeroIdentifiers.Count())
            {
                HeroIdentifiers.Insert(index.Value, heroIdentifier);
            }
            else
            {
                HeroIdentifiers.Add(heroIdentifier);
            }
        }

        public void RemoveHero(string deckIdentifier)
        {
            // While a periodical is set, the variant entry is kept, so the periodical's variant
            // choice stays when a hero is removed.
            if (PromoIdentifiers.ContainsKey(deckIdentifier)
                && string.IsNullOrEmpty(PeriodicalObjectID))
            {
                PromoIdentifiers.Remove(deckIdentifier);
            }

            // List.Remove takes out only the first matching entry.
            if (HeroIdentifiers.Contains(deckIdentifier))
            {
                HeroIdentifiers.Remove(deckIdentifier);
            }
        }

        /// <summary>
        /// Always goes through RemoveHero, so a villain or environment identifier also loses its
        /// variant entry when no periodical is set. If the villain and environment share the
        /// identifier, only the villain is cleared.
        /// </summary>
        public void RemoveTurnTaker(string ttIdentifier)
        {
            RemoveHero(ttIdentifier);

            if (VillainIdentifier == ttIdentifier)
            {
                VillainIdentifier = string.Empty;
            }
            else if (EnvironmentIdentifier == ttIdentifier)
            {
                EnvironmentIdentifier = string.Empty;
            }
        }

        public override string ToString()
        {
            return string.Format("[NewGameDataContainer: TurnTakerIdentifiers={0}, IsTutorial={1}]", TurnTakerIdentifiers.ToRecursiveString(", "), IsTutorial);
        }

        public void ConfigureWithScenario(Scenario scenario)
        {
            ResetIdentifiers();

            // FirstOrDefault gives null when the scenario lists no villain or environment;
            // HasVillain and HasEnvironment treat null like empty.
            VillainIdentifier = scenario.Villains.FirstOrDefault();

            HeroIdentifiers.AddRange(scenario.Heroes);

            EnvironmentIdentifier = scenario.Environments.FirstOrDefault();

            // Scenario.Variants builds a new dictionary on each read, so later changes to variants
            // leave the scenario's own data alone.
            PromoIdentifiers = scenario.Variants;

            IsAdvanced = scenario.Advanced;

            RandomSeed = scenario.RandomSeed;

            IsTutorial = false;
        }

        /// <summary>
        /// Wraps one scenario object in a "results" array. The object has a read-for-all "ACL"
        /// entry, and the villain and environment each go into a one-element list, even when empty.
        /// The keys match the Scenario fields that ConfigureWithScenario reads back.
        /// </summary>
        public string GetExportScenarioJSON()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            List<object> results = new List<object>();

            List<object> environmentList = new List<object>{EnvironmentIdentifier};
            List<object> villainList = new List<object>{VillainIdentifier};
            List<object> heroList = HeroIdentifiers.Select((i) => i as object).ToList();

            Dictionary<string, object> scenario = new Dictionary<string, object>
            {
                {
                    "ACL", new Dictionary<string, object>
                    {
                        {
                            "*", new Dictionary<string, object>
                            {
                                { "read", true }
                            }
                        }
                    }
                },
                { "advanced", IsAdvanced },
                { "environments", environmentList },
                { "heroes", heroList },
                { "variants" , PromoIdentifiers },
                { "villains", villainList }
            };

            results.Add(scenario);

            json["results"] = results;

            return MiniJsonExtensions.toJson(json);
        }
    }
}
