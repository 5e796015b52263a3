/*
 * Builds a fixed test game and places specific cards for the decks it recognises before any play
 * happens. SetupTestingGameJohn constructs the Game, looks up each hero turn taker it knows by
 * identifier, then runs card setup for the first turn taker, for each hero found and for the last
 * turn taker. Every setup step is keyed on an identifier, so decks absent from the game are
 * skipped. It then makes Haka's first turn phase active and uses the ref flag to tell the caller
 * not to start the game. When MultiplayerManager reports a room, it calls StartControllingHero for
 * some of the turn-taker identifiers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
namespace Handelabra.Sentinels.View
{
	public partial class UIGameView : MonoBehaviour
	{
		/// <summary>
		/// Returns the configured game and sets shouldStartGame to false, so the caller learns
		/// through the ref parameter that the game is not to be started here. All card placement
		/// below runs on the new game before any turn phase is made active.
		/// </summary>
		private Game SetupTestingGameJohn(ref bool shouldStartGame)
		{
			// Keyed by deck identifier, with a character card identifier as the value; it goes to
			// the Game constructor together with the deck list.
			Dictionary<string, string> characterAlterEgos = new Dictionary<string, string>();
			characterAlterEgos["TheWraith"] = "RookCityWraithCharacter";
			characterAlterEgos["Legacy"] = "AmericasGreatestLegacyCharacter";
			characterAlterEgos["Expatriette"] = "DarkWatchExpatrietteCharacter";
			// This list decides which identifier branches below can fire. Of the names tested for
			// the first turn taker, only GloomWeaver appears here; of those tested for the last,
			// only TheFinalWasteland. Of the hero blocks, only TheScholar, Fanatic, Haka and
			// TheVisionary match.
			Game game = new Game(new string[]
			{
				"GloomWeaver",
				"TheScholar",
				"Fanatic",
				"Haka",
				"TheVisionary",
				"TheFinalWasteland"
			}, true, characterAlterEgos, new int?(42), false);
			// First and Last throw on an empty TurnTakers, so the null checks on player1 and
			// player2 below only guard against a null element.
			TurnTaker player1 = game.TurnTakers.First();
			TurnTaker player2 = game.TurnTakers.Last();
			// Each lookup turns non-hero turn takers into null and drops them. It then takes the
			// first hero with the given identifier, or null when none matches. That null lets the
			// matching block below be skipped. This one compares against TheArgentAdept.
			HeroTurnTaker HeroTurnTakerWithCACI = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "TheArgentAdept"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerAbsoluteZero = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "AbsoluteZero"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerBunker = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Bunker"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerExpatriette = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Expatriette"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerFanatic = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Fanatic"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerHaka = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Haka"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerLegacy = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Legacy"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerMrFixer = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "MrFixer"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerNightMist = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "NightMist"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerRa = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Ra"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerScholar = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "TheScholar"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerTachyon = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Tachyon"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerTempest = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Tempest"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerUnity = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "Unity"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerVisionary = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "TheVisionary"
				select t).FirstOrDefault<HeroTurnTaker>();
			HeroTurnTaker HeroTurnTakerWraith = (from t in game.TurnTakers
				select ((!t.IsHero) ? null : t.ToHero()) into t
				where t != null && t.Identifier == "TheWraith"
				select t).FirstOrDefault<HeroTurnTaker>();

			// At most one branch runs, chosen only by the first turn taker's identifier; an
			// identifier with no branch leaves this turn taker unchanged.
			if (player1 != null)
			{
				if (player1.Identifier == "Ambuscade")
				{
					player1.PutIntoPlay(new string[]
					{
						"ReactivePlating"
					});
				}
				else if (player1.Identifier == "BaronBlade")
				{
					player1.CharacterCard.SetFlipped(true);
					player1.StackDeck(new string[]
					{
						"LivingForceField"
					}, false);
				}
				else if (player1.Identifier == "CitizenDawn")
				{
					player1.StackDeck(new string[]
					{
						"HealingLight"
					}, false);
					player1.PutIntoPlay(new string[]
					{
						"CitizenSweat",
						"CitizenBlood",
						"CitizenTears"
					});
				}
				else if (player1.Identifier == "GloomWeaver")
				{
					player1.CharacterCard.SetHitPoints(new int?(20));
					player1.StackDeck(new string[]
					{
						"IndigoPin",
						"StrengthOfTheGrave",
						"CrimsonPin",
						"CrimsonPin"
					}, false);
				}
				else if (player1.Identifier == "TheChairman")
				{
					// Keeps a single underboss. The first card in GetCardsWhere order is kept,
					// every other underboss is moved out of game, and the kept card is then played
					// and set to 1 hit point. First throws if no underboss card exists.
					IEnumerable<Card> underbossCards = player1.GetCardsWhere((Card c) => c.IsUnderboss);
					Card firstCard = underbossCards.First<Card>();
					foreach (Card otherCard in underbossCards.Skip(1))
					{
						player1.MoveCard(otherCard, player1.OutOfGame, false, 0);
					}
					player1.PlayCard(firstCard);
					firstCard.SetHitPoints(new int?(1));
				}
				else if (player1.Identifier == "Omnitron")
				{
					player1.CharacterCard.SetHitPoints(new int?(1));
					player1.StackDeck(new string[]
					{
						"AdaptivePlatingSubroutine",
						"AdaptivePlatingSubroutine"
					}, false);
				}
				else if (player1.Identifier == "PlagueRat")
				{
					player1.CharacterCard.SetFlipped(true);
					player1.StackDeck(new string[]
					{
						"Infection",
						"Infection"
					}, false);
					player1.PutIntoPlay(new string[]
					{
						"AfflictedFrenzy"
					});
				}
				else if (player1.Identifier == "Spite")
				{
					player1.CharacterCard.SetFlipped(true);
					// LostChild is both put into play here and stacked on the deck below, so two
					// separate requests name that identifier.
					player1.PutIntoPlay(new string[]
					{
						"GoodSamaritan",
						"LostChild",
						"SafeHouse"
					});
					player1.StackDeck(new string[]
					{
						"LostChild"
					}, false);
				}
				else if (player1.Identifier == "TheEnnead")
				{
					player1.PutIntoPlay(new string[]
					{
						"TheShrineOfTheEnnead",
						"Atum",
						"Geb",
						"Isis"
					});
					// The hit-point change comes after PutIntoPlay, so Isis is placed first and
					// then set to 1.
					Card isis = player1.FindCard("Isis");
					isis.SetHitPoints(new int?(1));
				}
			}
			if (HeroTurnTakerWithCACI != null)
			{
				// ToArray copies the top two identifiers before PutInTrash runs, so the deck is
				// not being read while cards leave it. With fewer than two cards, Take returns
				// what exists, and an empty deck yields an empty array.
				HeroTurnTakerWithCACI.PutInTrash(HeroTurnTakerWithCACI.Deck.Cards.Take(2).Select((Card c) => c.Identifier).ToArray<string>());
				HeroTurnTakerWithCACI.PutInHand(new string[]
				{
					"VernalSonata"
				});
				HeroTurnTakerWithCACI.PutIntoPlay(new string[]
				{
					"AkpunkusDrum",
					"InventivePreparation"
				});
			}
			if (HeroTurnTakerAbsoluteZero != null)
			{
				HeroTurnTakerAbsoluteZero.PutIntoPlay(new string[]
				{
					"NullPointCalibrationUnit",
					"IsothermicTransducer",
					"ThermalShockwave"
				});
				HeroTurnTakerAbsoluteZero.PutInHand(new string[]
				{
					"Impale",
					"Hoarfire"
				});
			}
			if (HeroTurnTakerBunker != null)
			{
				HeroTurnTakerBunker.PutIntoPlay(new string[]
				{
					"OmniCannon"
				});
				// The cannon is located in the play area after PutIntoPlay. Only when it is found
				// does the deck's top card move under it through UnderLocation.
				Card omniCannon = HeroTurnTakerBunker.PlayArea.Cards.Where((Card c) => c.Identifier == "OmniCannon").FirstOrDefault<Card>();
				if (omniCannon != null)
				{
					HeroTurnTakerBunker.MoveCard(HeroTurnTakerBunker.Deck.TopCard, omniCannon.UnderLocation, false, 0);
				}
			}
			if (HeroTurnTakerExpatriette != null)
			{
				HeroTurnTakerExpatriette.PutIntoPlay(new string[]
				{
					"Pride",
					"Prejudice",
					"TacticalShotgun",
					"AssaultRifle"
				});
				HeroTurnTakerExpatriette.PutInHand(new string[]
				{
					"HollowPoints",
					"Unload",
					"RPGLauncher",
					"ShockRounds"
				});
			}
			if (HeroTurnTakerFanatic != null)
			{
				HeroTurnTakerFanatic.CharacterCard.SetHitPoints(new int?(1));
				HeroTurnTakerFanatic.PutIntoPlay(new string[]
				{
					"AegisOfResurrection"
				});
				HeroTurnTakerFanatic.PutInHand(new string[]
				{
					"PrayerOfDesperation",
					"Absolution",
					"Embolden"
				});
			}
			if (HeroTurnTakerHaka != null)
			{
				HeroTurnTakerHaka.PutInHand(new string[]
				{
					"HakaOfBattle",
					"HakaOfRestoration",
					"HakaOfShielding"
				});
			}
			if (HeroTurnTakerLegacy != null)
			{
				HeroTurnTakerLegacy.PutIntoPlay(new string[]
				{
					"Fortitude",
					"TheLegacyRing",
					"MotivationalCharge"
				});
				// The order is put into play, then stack, then trash. The trash on the next step
				// reads the deck after StackDeck has run, so the two cards trashed are the top two
				// of the restacked deck.
				HeroTurnTakerLegacy.StackDeck(new string[]
				{
					"Fortitude",
					"TheLegacyRing"
				}, true);
				HeroTurnTakerLegacy.PutInTrash(HeroTurnTakerLegacy.Deck.Cards.Take(2).Select((Card c) => c.Identifier).ToArray<string>());
			}
			if (HeroTurnTakerMrFixer != null)
			{
				HeroTurnTakerMrFixer.PutInHand(new string[]
				{
					"Meditation"
				});
			}
			if (HeroTurnTakerNightMist != null)
			{
				HeroTurnTakerNightMist.PutInHand(new string[]
				{
					"CallForth",
					"Mistbound",
					"Oblivion"
				});
				// The four top cards are trashed first. The relic query on the next line reads
				// Deck.Cards afterwards, so relics among those four are not passed to StackDeck.
				HeroTurnTakerNightMist.PutInTrash(HeroTurnTakerNightMist.Deck.Cards.Take(4).Select((Card c) => c.Identifier).ToArray<string>());
				HeroTurnTakerNightMist.StackDeck((from c in HeroTurnTakerNightMist.Deck.Cards
				where c.IsRelic
				select c).Select((Card c) => c.Identifier), true);
			}
			if (HeroTurnTakerRa != null)
			{
				HeroTurnTakerRa.StackDeck(new string[]
				{
					"FlameSpike"
				}, false);
				HeroTurnTakerRa.PutIntoPlay(new string[]
				{
					"TheStaffOfRa",
					"ImbuedFire"
				});
				HeroTurnTakerRa.PutInHand(new string[]
				{
					"ScorchedEarth",
					"TheStaffOfRa",
					"FlameSpike",
					"WrathfulGaze",
					"FireBlast"
				});
			}
			if (HeroTurnTakerScholar != null)
			{
				HeroTurnTakerScholar.CharacterCard.SetHitPoints(new int?(1));
				HeroTurnTakerScholar.PutIntoPlay(new string[]
				{
					"SolidToLiquid",
					"SolidToLiquid",
					"SolidToLiquid"
				});
				// Every card still in Deck is passed to MoveAllCards with Hand as the destination.
				// This happens after the three SolidToLiquid requests have been put into play.
				HeroTurnTakerScholar.MoveAllCards(HeroTurnTakerScholar.Deck, HeroTurnTakerScholar.Hand);
			}
			if (HeroTurnTakerTachyon != null)
			{
				HeroTurnTakerTachyon.PutIntoPlay(new string[]
				{
					"HUDGoggles",
					"ResearchGrant",
					"PushingTheLimits"
				});
			}
			if (HeroTurnTakerTempest != null)
			{
				HeroTurnTakerTempest.PutIntoPlay(new string[]
				{
					"ElementalSubwaveInducer",
					"LocalizedHurricane",
					"ShieldingWinds",
					"OtherworldlyResilience"
				});
				HeroTurnTakerTempest.PutInHand(new string[]
				{
					"ReclaimFromTheDeep",
					"LightningSlash",
					"BallLightning"
				});
				HeroTurnTakerTempest.PutInTrash(HeroTurnTakerTempest.Deck.Cards.Take(2).Select((Card c) => c.Identifier).ToArray<string>());
			}
			if (HeroTurnTakerUnity != null)
			{
				HeroTurnTakerUnity.PutIntoPlay(new string[]
				{
					"ConstructionPylon",
					"ModularWorkbench",
					"BeeBot",
					"ChampionBot",
					"ScrapMetal"
				});
				HeroTurnTakerUnity.PutInHand(new string[]
				{
					"RaptorBot",
					"BeeBot",
					"VolatileParts"
				});
				HeroTurnTakerUnity.StackDeck(new string[]
				{
					"HastyAugmentation",
					"HastyAugmentation"
				}, true);
			}
			if (HeroTurnTakerVisionary != null)
			{
				HeroTurnTakerVisionary.PutIntoPlay(new string[]
				{
					"MentalDivergence"
				});
				HeroTurnTakerVisionary.PutInHand(new string[]
				{
					"TwistTheEther",
					"DecoyProjection",
					"Suggestion",
					"Precognition"
				});
			}
			if (HeroTurnTakerWraith != null)
			{
				// ReplaceHand is used here rather than PutInHand, unlike every other hero block in
				// this method.
				HeroTurnTakerWraith.ReplaceHand(new string[]
				{
					"MegaComputer"
				});
				HeroTurnTakerWraith.PutIntoPlay(new string[]
				{
					"UtilityBelt",
					"StunBolt",
					"StunBolt"
				});
			}
			// At most one branch runs, picked by the last turn taker's identifier; other
			// identifiers leave it unchanged.
			if (player2 != null)
			{
				if (player2.Identifier == "TheFinalWasteland")
				{
					player2.StackDeck(new string[]
					{
						"UnforgivingWasteland",
						"AncientLibrary",
						"ConsBunker"
					}, false);
				}
				else if (player2.Identifier == "InsulaPrimalis")
				{
					player2.PutIntoPlay(new string[]
					{
						"RiverOfLava",
						"ObsidianField"
					});
				}
				else if (player2.Identifier == "PikeIndustrialComplex")
				{
					player2.StackDeck(new string[]
					{
						"SupercooledTrisolventVat"
					}, false);
				}
				else if (player2.Identifier == "RealmOfDiscord")
				{
					player2.StackDeck(new string[]
					{
						"ClaustrophobicDelusion"
					}, false);
				}
				else if (player2.Identifier == "RuinsOfAtlantis")
				{
					player2.StackDeck(new string[]
					{
						"PhosphorescentChamber"
					}, false);
				}
				else if (player2.Identifier == "TombOfAnubis")
				{
					player2.PutIntoPlay(new string[]
					{
						"RodOfAnubis",
						"IdolOfAnput",
						"TheChallengeOfFire"
					});
				}
				else if (player2.Identifier == "WagnerMarsBase")
				{
					player2.StackDeck(new string[]
					{
						"SelfDestructSequence"
					}, false);
					player2.PutIntoPlay(new string[]
					{
						"VillainousWeaponry"
					});
				}
			}
			// Haka's lookup is used here without the null check the blocks above apply. Haka must
			// therefore be among the decks passed to the constructor, and ElementAt(0) needs Haka
			// to have at least one turn phase.
			game.SetActiveTurnPhase(HeroTurnTakerHaka.TurnPhases.ElementAt(0));
			shouldStartGame = false;
			if (MultiplayerManager.IsInRoom)
			{
				// Skips the first turn taker and takes the next game.H, projecting their
				// identifiers. The query is lazy and is evaluated only when the loop below
				// enumerates it.
				IEnumerable<string> usernames = from t in game.TurnTakers.Skip(1).Take(game.H)
				select t.Identifier;
				// The first identifier of that run is skipped too, so StartControllingHero is
				// called once for each remaining one, with null, null and false as the other
				// arguments. For example, with H = 4, turn takers two to five are taken and only
				// three to five get a call.
				using (IEnumerator<string> enumerator2 = usernames.Skip(1).GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						string name = enumerator2.Current;
						MultiplayerManager.StartControllingHero(name, null, null, false);
					}
				}
			}
			return game;
		}

		private void PerformPostGameStartTestingSetupJohn()
		{
		}
	}
}
