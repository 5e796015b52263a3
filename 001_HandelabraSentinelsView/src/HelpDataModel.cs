/*
 * Parses help JSON into sections that each hold an ordered list of pages, and moves between pages
 * with wraparound. The constructor reads the "sections" array; each HelpSection reads its pages
 * and skips any page whose standaloneOnly flag is true, and each HelpPage keeps a reference back
 * to its section. FindNextPage and FindPreviousPage step within that section and fall over to the
 * neighbouring section's first or last page. The section finders wrap from the last section to the
 * first and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Represents the information displayed in the help panel
    /// </summary>
    public class HelpDataModel
    {
        /// <summary>
        /// Sections in JSON order; filled only by the constructor.
        /// </summary>
        [NonSerialized]
        private List<HelpSection> _sections = new List<HelpSection>();

        public HelpDataModel(string jsonText)
        {
            try
            {
                var helpJson = JSONObject.Parse(jsonText);

                var sections = helpJson.GetArray("sections");

                foreach (var sectionValue in sections)
                {
                    var section = new HelpSection(sectionValue.Obj);
                    var include = true; // Inxluding sections of the manual is no longer useful (manual removed), if we ever need to include one again we can add an extra field in the json file and a switch here.
                    if (include)
                    {
                        _sections.Add(section);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

        }

        public IEnumerable<HelpSection> Sections
        {
            get
            {
                return _sections;
            }
        }

        /// <summary>
        /// On a section's last page it moves to the first page of the next section. For example, at
        /// index 2 of a three-page section it returns the first page of the following section, and
        /// from the final section it wraps to the first.
        /// </summary>
        public HelpPage FindNextPage(HelpPage page)
        {
            var currentIndex = page.Section.Pages.IndexOf(page).Value;
            if (currentIndex == page.Section.Pages.Count() - 1)
            {
                var section = FindNextSection(page.Section);
                var nextSection = section.Pages.First();
                return nextSection;
            }
            return page.Section.Pages.ElementAt(currentIndex+1);
        }

        /// <summary>
        /// At index 0 it returns the previous section's last page, wrapping to the final section
        /// from the first.
        /// </summary>
        public HelpPage FindPreviousPage(HelpPage page)
        {
            var currentIndex = page.Section.Pages.IndexOf(page).Value;
            if (currentIndex == 0)
            {
                var section = FindPreviousSection(page.Section);
                var nextSection = section.Pages.Last();
                return nextSection;
            }
            return page.Section.Pages.ElementAt(currentIndex-1);
        }

        public HelpSection FindNextSection(HelpSection section)
        {
            // A section not in the list gives IndexOf -1 and so maps to the first section. With
            // three sections, index 2 becomes 3, which wraps to 0.
            var currentIndex = _sections.IndexOf(section) + 1;
            if (currentIndex >= _sections.Count)
            {
                currentIndex = 0;
            }
            return _sections.ElementAt(currentIndex);            
        }

        public HelpSection FindPreviousSection(HelpSection section)
        {
            // From index 0 this gives -1, which wraps to Count - 1, the last section.
            var currentIndex = _sections.IndexOf(section) - 1;
            if (currentIndex < 0)
            {
                currentIndex = _sections.Count - 1;
            }
            return _sections.ElementAt(currentIndex);
        }

    }

    /// <summary>
    /// Represents a section of the help - for example, rules, or in universe.
    /// </summary>
    public class HelpSection
    {
        private List<HelpPage> _pages = new List<HelpPage>(); 

        public HelpSection(JSONObject jsonObject)
        {
            Identifier = jsonObject.GetString("id");
            Title = jsonObject.GetString("title");
            var pages = jsonObject.GetArray("pages");
            foreach (var pageValue in pages)
            {
                // standaloneOnly field codes for things that are only valid in the windows build
                var include = true;
                // A page without the standaloneOnly key is included; only an explicit true
                // excludes it.
                if (pageValue.Obj.ContainsKey("standaloneOnly") && pageValue.Obj.GetBoolean("standaloneOnly"))
                {
                    include = false;
                }
                if (include)
                {
                    // Each page gets its owning section so page navigation can find its
                    // neighbours.
                    var page = new HelpPage(pageValue.Obj, this);
                    _pages.Add(page);
                }
            }
        }

        public string Identifier { get; private set; }
        public string Title { get; private set; }

        public IEnumerable<HelpPage> Pages
        {
            get { return _pages; }
        }
    }

    /// <summary>
    /// Represents a single page in a section
    /// </summary>
    public class HelpPage
    {
        public HelpPage(JSONObject jsonObject, HelpSection section)
        {
            Identifier = jsonObject.GetString("id");
            Title = jsonObject.GetString("title");
            Section = section;

            // The JSON number is cast to int, so a fractional value is truncated, for example 3.7
            // becomes 3.
            AtlasIndex = (int) jsonObject.GetNumber("atlas");
        }

        public string Identifier { get; private set; }
        public string Title { get; private set; }
        public HelpSection Section { get; private set; }

        public int AtlasIndex { get; private set; }
    }
}
