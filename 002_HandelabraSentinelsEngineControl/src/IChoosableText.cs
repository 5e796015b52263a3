/*
 * Read-only view of a choosable text option, carrying its turn taker and card controllers, the
 * Method coroutine, an Index, a Description and a CardSource.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public interface IChoosableText
    {
        TurnTakerController TurnTakerController { get; }

        CardController CardController { get; }

        IEnumerator Method { get; }

        int Index { get; }

        string Description { get; }

        CardSource CardSource { get; }
    }
}
