using System.Collections;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The page-turn transition between screens. The outgoing screen is captured onto the book's
    /// start page and the incoming one onto its end page; BookCamera shows the book while a page
    /// turns from one to the other over turntime seconds.
    /// </summary>
    public class BookController : MonoBehaviour
    {
        /// <summary>
        /// The state of the book: the page it is open at, and how long a turn takes.
        /// </summary>
        [System.Serializable]
        public class PageBook
        {
            public float turntime = 0.5f;

            /// <summary>
            /// Fractional while a page is turning, so 1.5 is halfway from page 1 to page 2.
            /// </summary>
            public float page;

            public void SetPage(float newPage, bool immediate)
            {
                page = newPage;
            }
        }

        public PageBook book = new PageBook();

        public Camera BookCamera;

        /// <summary>
        /// The camera whose view is captured onto the pages.
        /// </summary>
        public Camera SceneCamera;

        public UITexture StartPage;
        public UITexture EndPage;

        public IEnumerator RenderToBookStartPages()
        {
            yield return new WaitForEndOfFrame();
            StartPage.mainTexture = CaptureScene();
        }

        public IEnumerator RenderToBookEndPages()
        {
            yield return new WaitForEndOfFrame();
            EndPage.mainTexture = CaptureScene();
        }

        public IEnumerator NextPage()
        {
            float from = book.page;
            float to = Mathf.Floor(from) + 1f;
            float elapsed = 0f;
            while (elapsed < book.turntime)
            {
                elapsed += Time.deltaTime;
                book.page = Mathf.Lerp(from, to, elapsed / book.turntime);
                yield return null;
            }
            book.page = to;
        }

        /// <summary>
        /// Lets go of the captured pages once the turn is done.
        /// </summary>
        public void CleanUp()
        {
            foreach (UITexture page in new UITexture[] { StartPage, EndPage })
            {
                if (page.mainTexture != null)
                {
                    Destroy(page.mainTexture);
                    page.mainTexture = null;
                }
            }
        }

        private RenderTexture CaptureScene()
        {
            RenderTexture texture = new RenderTexture(Screen.width, Screen.height, 24);
            SceneCamera.targetTexture = texture;
            SceneCamera.Render();
            SceneCamera.targetTexture = null;
            return texture;
        }
    }
}
