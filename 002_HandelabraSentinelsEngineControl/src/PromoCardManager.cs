/*
 * Finds which promo cards can still be unlocked in the current game and checks each game action
 * against their unlock rules. AddUnlockablePromoCards fills the shared _promos list, so it has to
 * run before the other methods can report anything beyond the game controller's own record. For
 * each promo identifier not yet unlocked, it builds an unlock controller by reflection and keeps
 * it if that controller says an unlock is possible this game. CheckForUnlocks then returns the
 * candidates whose CheckForUnlock accepts a given action, and the two query methods consult the
 * game controller before the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class PromoCardManager
    {
        /// <summary>
        /// Holds only the controllers that could be built and whose IsUnlockPossibleThisGame
        /// returned true when they were added.
        /// </summary>
        private List<PromoCardUnlockController> _promos;
        private GameController _gameController;

        public PromoCardManager(GameController gameController)
        {
            _promos = new List<PromoCardUnlockController>();
            _gameController = gameController;
        }

        public void AddUnlockablePromoCards()
        {
            foreach(var identifier in DeckDefinition.AvailablePromos)
            {
                if(!IsPromoCardUnlocked(identifier))
                {
                    // Make the controller from the identifier
                    PromoCardUnlockController promoController = null;
                    // The type name comes from the identifier: an identifier "X" gives
                    // "Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers.XPromoCardUnlockController".
                    string typeString = string.Format("Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers.{0}PromoCardUnlockController", identifier);
                    try
                    {
                        // With a name that is not assembly-qualified, Type.GetType searches only
                        // the calling assembly and the core library. It returns null when no type
                        // matches, and that identifier is then skipped without logging.
                        Type controllerType = Type.GetType(typeString);
                        if (controllerType != null)
                        {
                            // The found type needs a public constructor that takes one
                            // GameController. If it has none, the exception is caught below and
                            // the loop goes on to the next identifier.
                            object generatedController = Activator.CreateInstance(controllerType, new object[] { _gameController });
                            if (generatedController != null && generatedController is PromoCardUnlockController)
                            {
                                promoController = (PromoCardUnlockController)generatedController;
                                if (promoController.IsUnlockPossibleThisGame())
                                {
                                    _promos.Add(promoController);
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // Logging the built type name along with the message shows which
                        // identifier failed.
                        Log.Error("Promo Card Manager: " + e.Message + " (" + typeString + ")");
                    }
                }
            }
        }

        public IEnumerable<PromoCardUnlockController> CheckForUnlocks(GameAction action)
        {
            List<PromoCardUnlockController> list = new List<PromoCardUnlockController>();
            // IsUnlockPossibleThisGame is called again on every action, so a candidate is asked to
            // check only while it still reports that an unlock is possible.
            foreach (var promo in _promos.Where(p => !p.IsUnlocked && p.IsUnlockPossibleThisGame()))
            {
                bool result = promo.CheckForUnlock(action);
                if (result)
                {
                    list.Add(promo);
                }
            }
            // The list is empty when no candidate accepted the action. This method does not set
            // IsUnlocked on the returned controllers.
            return list;
        }

        public bool IsPromoCardUnlocked(string identifier)
        {
            if(_gameController.HasPromoCardAlreadyBeenUnlocked(identifier))
            {
                return true;
            }

            // For the most part, we want to check to see if this controller has been unlocked already to prevent a custom method
            // from being called more than once.
            foreach(var controller in _promos)
            {
                // Card is built lazily and can be null if no promo definition matched, and such a
                // controller never matches here. Only the first match in the list is used.
                if(controller.Card != null && controller.Card.Definition.PromoIdentifier == identifier)
                {
                    return controller.IsUnlocked;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the promo is already recorded as unlocked, and also when no
        /// controller for it is in the list, because the list holds only promos found unlockable
        /// when they were added.
        /// </summary>
        public bool IsPromoCardUnlockableThisGame(string identifier)
        {
            if (_gameController.HasPromoCardAlreadyBeenUnlocked(identifier))
            {
                return false;
            }

            foreach (var controller in _promos)
            {
                if (controller.Card != null && controller.Card.Definition.PromoIdentifier == identifier)
                {
                    return controller.IsUnlockPossibleThisGame();
                }
            }
            return false;
        }
    }
}
