/*
 * Holds a list of build versions and converts it to and from a JSON object whose "AvailableBuilds"
 * array holds version strings. Parse rebuilds the list from scratch, and the oldest and latest
 * getters return entries by their position in that list, not by comparing versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Core.Versioning;
using SimpleJSON;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    [Serializable]
    public class BuildsIndex : IJsonSerializable
    {
        public List<IVersion> AvailableBuilds;

        #region Utility

        public JSONNode ToJson()
        {
            var node = new JSONObject();
            var builds = new JSONArray();

            foreach (var build in AvailableBuilds)
            {
                // Each build is written as its ToString text, which Parse reads back through the
                // Version constructor.
                builds.Add(new JSONString(build.ToString()));
            }

            node.Add("AvailableBuilds", builds);
            return node;
        }

        public void Parse(JSONNode data)
        {
            // The list is replaced first, so data without the array yields an empty list rather
            // than keeping earlier builds.
            AvailableBuilds = new List<IVersion>();
            var obj = data["AvailableBuilds"];
            if (obj != null && obj.IsArray) {
                foreach (var o in obj.AsArray.Children) {
                    if (o != null && o.IsString) {
                        try {
                            // Any exception from the constructor skips only this entry; the
                            // remaining strings are still read.
                            AvailableBuilds.Add(new Version(o.Value));
                        }
                        catch {
                            // Do nothing, the version just can't be parsed
                        }
                    }
                }
            }
        }

        void IJsonSerializable.FromJson(JSONNode data) => Parse(data);

        #endregion

        #region Properties

        public IVersion GetOldestVersion ()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Tests if the version is among the available builds.
        /// </summary>
        public bool IsVersionAvailable (IVersion remoteVersion)
        {
            // Unlike the getters, there is no null check here, so AvailableBuilds must already be
            // set, for example by Parse.
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals (remoteVersion)) {
                    return true;
                }
            }

            return false;
        }

        public IVersion GetLatestVersion ()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            // Returns the last entry in list order, so ["1.0", "1.2"] gives 1.2 and ["1.2", "1.0"]
            // gives 1.0.
            return AvailableBuilds.Last();
        }

        #endregion
    }
}
