/*
 * Round-trips the build, updater, patch, patch index, settings override, safe mode and builds
 * index definitions through JSON text and back. The tests also check that every writer and reader
 * variant of a definition agrees on sizes, timestamps and entry order. Most tests render a tree
 * with WriteToStringBuilder, parse the text again and hand the parsed node to the type's reader,
 * so they cover what survives as text rather than the tree in memory. Variant tests list or
 * discover methods and drive each one with a node built to hold what it looks for. Sizes use a
 * value above the int range, and times use a fixed UTC instant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Launcher.Core;
using Launcher.Core.Client;
using Launcher.Core.Versioning;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Tests
{
    public class DefinitionsJsonTests
    {
        /// <summary>
        /// Readers may hand back local time, so most tests compare this instant after
        /// ToUniversalTime.
        /// </summary>
        private static readonly DateTime Written = new DateTime(2023, 5, 17, 8, 30, 12, DateTimeKind.Utc);
        /// <summary>
        /// Five billion is above int.MaxValue (2,147,483,647), so a size that passes through an int
        /// would come back wrong.
        /// </summary>
        private const long Big = 5000000000L;

        // Writes the tree of the object's writer as text and reads it back into a new one through the serializer's interface.
        private static T RoundTrip<T>(JSONNode written, JSONTextMode mode) where T : IJsonSerializable, new()
        {
            var text = new StringBuilder();
            // The indent starts at 0 and grows by 2, and the mode picks indented or compact text,
            // so both layouts get parsed across the tests.
            written.WriteToStringBuilder(text, 0, 2, mode);
            var target = new T();
            // FromJson is called through IJsonSerializable on a tree parsed from the text, not on
            // the written tree.
            target.FromJson(JSONNode.Parse(text.ToString()));
            return target;
        }

        [Fact]
        public void BuildDefinitionRoundTripsEveryEntry()
        {
            // The entries cover a path with a backslash, a slash and quotes that the text must
            // escape, combined attribute flags, and an empty hash with size zero.
            var source = new BuildDefinition
            {
                Entries = new[]
                {
                    new BuildDefinitionEntry { RelativePath = "Game.exe", Attributes = FileAttributes.Archive, LastWriting = Written, Size = Big, Hash = "ab12" },
                    new BuildDefinitionEntry { RelativePath = "Data\\a \"b\"/c.pak", Attributes = FileAttributes.Hidden | FileAttributes.ReadOnly, LastWriting = Written.AddDays(-3), Size = 7, Hash = "ff00" },
                    new BuildDefinitionEntry { RelativePath = "empty.txt", Attributes = FileAttributes.Normal, LastWriting = Written.AddYears(-1), Size = 0, Hash = "" }
                }
            };

            var read = RoundTrip<BuildDefinition>(source.ToJsonNode(), JSONTextMode.Indent);

            Assert.Equal(3, read.Entries.Length);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(source.Entries[i].RelativePath, read.Entries[i].RelativePath);
                Assert.Equal(source.Entries[i].Attributes, read.Entries[i].Attributes);
                // Compared as UTC, so a reader returning local time passes when it names the same
                // instant.
                Assert.Equal(source.Entries[i].LastWriting, read.Entries[i].LastWriting.ToUniversalTime());
                Assert.Equal(source.Entries[i].Size, read.Entries[i].Size);
                Assert.Equal(source.Entries[i].Hash, read.Entries[i].Hash);
            }
        }

        [Fact]
        public void UpdaterDefinitionRoundTripsEntriesWithLargeSizes()
        {
            var source = new UpdaterDefinition
            {
                Version = "1.4.2",
                Entries = new[]
                {
                    new UpdaterDefinitionEntry { Operation = PatchOperation.Updated, RelativePath = "Launcher.exe", Attributes = FileAttributes.Archive, LastWriting = Written, Size = Big, Hash = "h1" },
                    new UpdaterDefinitionEntry { Operation = PatchOperation.Deleted, RelativePath = "old/readme.txt", Attributes = FileAttributes.ReadOnly | FileAttributes.System, LastWriting = Written.AddHours(-5), Size = 12, Hash = "h2" }
                }
            };

            // Compact text here, where the build test above uses indented text.
            var read = RoundTrip<UpdaterDefinition>(source.Serialize(), JSONTextMode.Compact);

            Assert.Equal("1.4.2", read.Version);
            Assert.Equal(2, read.Entries.Length);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(source.Entries[i].Operation, read.Entries[i].Operation);
                Assert.Equal(source.Entries[i].RelativePath, read.Entries[i].RelativePath);
                Assert.Equal(source.Entries[i].Attributes, read.Entries[i].Attributes);
                Assert.Equal(source.Entries[i].LastWriting, read.Entries[i].LastWriting.ToUniversalTime());
                Assert.Equal(source.Entries[i].Size, read.Entries[i].Size);
                Assert.Equal(source.Entries[i].Hash, read.Entries[i].Hash);
            }
        }

        // Every writer and reader of a build definition keeps both entries in order, and a reader given a node without
        // its keys leaves no entry; a call that hangs fails after five seconds.
        [Fact]
        public void BuildDefinitionVariantsKeepEveryEntry()
        {
            var source = new BuildDefinition
            {
                Entries = new[]
                {
                    new BuildDefinitionEntry { RelativePath = "Game.exe", Attributes = FileAttributes.Archive, LastWriting = Written, Size = Big, Hash = "ab12" },
                    new BuildDefinitionEntry { RelativePath = "Data/level1.pak", Attributes = FileAttributes.ReadOnly, LastWriting = Written.AddDays(-3), Size = 7, Hash = "ff00" }
                }
            };
            // The text of this array, as the canonical writer puts it under "Entries", is what
            // every variant's output must end with.
            var entries = source.ToJsonNode()["Entries"];
            // GetMethods also returns inherited public methods, so the filter keeps those
            // BuildDefinition declares. A method without parameters is taken as a writer, and one
            // with parameters as a reader.
            Assert.All(Array.FindAll(typeof(BuildDefinition).GetMethods(), m => m.DeclaringType == typeof(BuildDefinition)), method =>
            {
                bool writer = method.GetParameters().Length == 0;
                string written = null;
                var read = new BuildDefinition();
                var empty = new BuildDefinition();
                // Each call runs on its own task, so the five-second wait turns a call that never
                // returns into a failure named after the method; an exception inside surfaces from
                // Wait.
                var call = System.Threading.Tasks.Task.Run(() =>
                {
                    if (writer)
                    {
                        var output = method.Invoke(source, null);
                        // A writer may return a tree or a JSON string, and both are compared as
                        // rendered text.
                        written = (output as JSONNode ?? JSONNode.Parse((string)output)).ToString();
                        return;
                    }
                    // The reader's result is written back by the canonical writer and checked like
                    // a writer's output.
                    method.Invoke(read, new object[] { new EveryKey(entries) });
                    written = read.ToJsonNode().ToString();
                    // A plain empty object has none of the keys, so each reader must leave an
                    // empty Entries.
                    method.Invoke(empty, new object[] { new JSONObject() });
                });
                Assert.True(call.Wait(TimeSpan.FromSeconds(5)), method.Name + " hangs");
                // The entry array must be the last value of the object, between a colon and the
                // closing brace, and match the canonical text exactly.
                Assert.EndsWith(":" + entries + "}", written);
                if (!writer)
                    Assert.Empty(empty.Entries);
            });
        }

        // A node that holds the same array under every key, so each reader finds its guard key and its array.
        private class EveryKey : JSONObject
        {
            private readonly JSONNode array;

            public EveryKey(JSONNode array)
            {
                this.array = array;
            }

            /// <summary>
            /// Any presence check a reader makes succeeds, so no read is skipped.
            /// </summary>
            public override bool HasKey(string aKey) => true;

            /// <summary>
            /// Only the getter is replaced, and every lookup returns the one array whatever its
            /// key.
            /// </summary>
            public override JSONNode this[string aKey] => array;
        }

        // The entry's writer and reader under the same keys keep a size past the int range and the timestamp, and every
        // other reader keeps such a size.
        [Fact]
        public void UpdaterDefinitionEntryVariantsKeepLargeSizesAndTimestamp()
        {
            // LastWriting is local here and is compared below without conversion. DateTime
            // equality compares ticks only, so the same clock value must come back.
            var source = new UpdaterDefinitionEntry { Operation = PatchOperation.Updated, RelativePath = "Launcher.exe", Attributes = FileAttributes.Archive, LastWriting = Written.ToLocalTime(), Size = Big, Hash = "h1" };
            // Three writer outputs as text, each read back by Initialize, which must accept all
            // three.
            foreach (var text in new[] { source.ToJSON().ToString(), source.ToJson5().ToString(), source.SerializeModificationString() })
            {
                var read = new UpdaterDefinitionEntry();
                read.Initialize(JSONNode.Parse(text));
                Assert.Equal(source.Operation, read.Operation);
                Assert.Equal(source.RelativePath, read.RelativePath);
                Assert.Equal(source.Attributes, read.Attributes);
                Assert.Equal(source.LastWriting, read.LastWriting);
                // Compared with the constant, so a size kept in an int would fail here.
                Assert.Equal(Big, read.Size);
                Assert.Equal(source.Hash, read.Hash);
            }

            // SerializeCompleted keeps the time as text under the key read here, and parsing that
            // text must give the same ticks.
            Assert.Equal(source.LastWriting, DateTime.Parse(source.SerializeCompleted()["The signature file appears to be corrupt."].Value));

            // Each row lists the keys one reader looks for and the call that runs it. Big goes
            // under every listed key, so whichever key the reader takes its size from, the value
            // must arrive intact.
            var readers = new (string[] Keys, Action<UpdaterDefinitionEntry, JSONNode> Read)[]
            {
                (new[] { "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", "{0}.{1}.{2}" }, (e, n) => e.FromJson(n)),
                (new[] { "Size", "Download canceled." }, (e, n) => e.ReadJson(n)),
                (new[] { "Launcher updating", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", "null" }, (e, n) => e.LoadFromJson(n)),
                (new[] { "Context is set to dirty: updater restart required. The files ", "Verifying" }, (e, n) => e.PopulateFromJson(n)),
                (new[] { "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", "Unable to start the application\n" }, (e, n) => e.DeserializeFromJson(n)),
                (new[] { "Downloading", "Patches" }, (e, n) => e.ReadSafeModeNode(n)),
                (new[] { "start \"\" \"", "CheckForRemoteServiceAvailability" }, (e, n) => e.ReadProgressNode(n)),
                (new[] { "Entries", "AvailableBuilds" }, (e, n) => e.ReadUpdatingNode(n)),
                (new[] { "Downloading file: ", "MB - Shader: " }, (e, n) => e.SerializeFromJson(n)),
                (new[] { "[REDACTED]", " to " }, (e, n) => e.DeserializeFromJson5(n)),
                (new[] { "debug_report_pregame.txt", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs" }, (e, n) => e.LoadFromJson4(n)),
                (new[] { "Decompressing patch {0} to {1}...", "Update", "Patches" }, (e, n) => e.ReadFromJson(n)),
                (new[] { "PatcherUpdaterSafeMode", "\n" }, (e, n) => e.ParseJson(n)),
                (new[] { "true", "Initialize", "Entries" }, (e, n) => e.ApplyJson(n)),
                (new[] { "", "\nAppDataPath => " }, (e, n) => e.DeserializeB(n)),
                (new[] { ".DS_Store", "chmod" }, (e, n) => e.DeserializeC(n)),
                (new[] { " - ", "File {0}/{1}" }, (e, n) => e.DeserializeD(n)),
                (new[] { "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs" }, (e, n) => e.DeserializeE(n)),
                (new[] { "Unable to start the Launcher at ", "*" }, (e, n) => e.ReadEntry2(n)),
                (new[] { "Decompressing patch {0} to {1}...", "*" }, (e, n) => e.ReadEntry3(n)),
                (new[] { "RootPath => ", "DBG" }, (e, n) => e.ReadEntry4(n))
            };
            Assert.All(readers, reader =>
            {
                var node = new JSONObject();
                foreach (var key in reader.Keys)
                    node.Add(key, Big);
                var entry = new UpdaterDefinitionEntry();
                // Rendered and parsed again, so the reader sees the number as read from text, not
                // the value stored by Add.
                reader.Read(entry, JSONNode.Parse(node.ToString()));
                // Assert.All tries every row and reports each reader that fails, not only the
                // first.
                Assert.Equal(Big, entry.Size);
            });
        }

        [Fact]
        public void PatchDefinitionAndIndexRoundTrip()
        {
            // TotalSize is Big and the first entry Big + 1, both past the int range.
            var source = new PatchDefinition
            {
                From = new Version("1.0.0"),
                To = new Version("1.1.0"),
                Hash = "patchhash",
                TotalSize = Big,
                Entries = new List<PatchDefinitionEntry>
                {
                    new PatchDefinitionEntry { Operation = PatchOperation.Added, RelativePath = "new.dll", Attributes = FileAttributes.Archive, LastWriting = Written, Size = Big + 1 },
                    new PatchDefinitionEntry { Operation = PatchOperation.Deleted, RelativePath = "gone.dll", Attributes = FileAttributes.Hidden, LastWriting = Written.AddMinutes(-1), Size = 3 }
                }
            };

            var read = RoundTrip<PatchDefinition>(source.AsJson(), JSONTextMode.Indent);

            // Versions compare by value, so separately parsed Version objects from the same text
            // are equal.
            Assert.Equal(source.From, read.From);
            Assert.Equal(source.To, read.To);
            Assert.Equal("patchhash", read.Hash);
            Assert.Equal(Big, read.TotalSize);
            Assert.Equal(2, read.Entries.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(source.Entries[i].Operation, read.Entries[i].Operation);
                Assert.Equal(source.Entries[i].RelativePath, read.Entries[i].RelativePath);
                Assert.Equal(source.Entries[i].Attributes, read.Entries[i].Attributes);
                Assert.Equal(source.Entries[i].LastWriting, read.Entries[i].LastWriting.ToUniversalTime());
                Assert.Equal(source.Entries[i].Size, read.Entries[i].Size);
            }

            // The index is built by hand from two PatchIndexEntry.ToJson results under "Patches".
            // The second entry is checked, so the order must be kept.
            var patches = new JSONArray();
            patches.Add(new PatchIndexEntry { From = new Version("1.0.0"), To = new Version("1.1.0") }.ToJson());
            patches.Add(new PatchIndexEntry { From = new Version("1.1.0"), To = new Version("2.0.0") }.ToJson());
            var index = new JSONObject();
            index.Add("Patches", patches);
            var readIndex = RoundTrip<PatchIndex>(index, JSONTextMode.Compact);
            Assert.Equal(2, readIndex.Patches.Count);
            Assert.Equal(new Version("1.1.0"), readIndex.Patches[1].From);
            Assert.Equal(new Version("2.0.0"), readIndex.Patches[1].To);
        }

        [Fact]
        public void EveryPatchDefinitionVariantKeepsBothEntries()
        {
            var source = new PatchDefinition
            {
                From = new Version("1.0.0"),
                To = new Version("1.1.0"),
                Hash = "patchhash",
                TotalSize = 4,
                Entries = new List<PatchDefinitionEntry>
                {
                    new PatchDefinitionEntry { Operation = PatchOperation.Added, RelativePath = "new.dll", LastWriting = Written, Size = 1 },
                    new PatchDefinitionEntry { Operation = PatchOperation.Deleted, RelativePath = "gone.dll", LastWriting = Written, Size = 3 }
                }
            };

            // Each writer variant, with the key it writes the entry array under.
            var writers = new (string name, JSONNode json, string key)[]
            {
                ("Serialize5", source.Serialize5(), ".app"),
                ("SerializeCorrupt", source.SerializeCorrupt(), "Building delta"),
                ("ToPrettyJsonString", JSONNode.Parse(source.ToPrettyJsonString()), "\nGetRemoteBuildsIndexUrl() => "),
                ("AsLegacy", source.AsLegacy(), "RollbackSafeModeUpdate"),
                ("AsManifest", source.AsManifest(), "")
            };
            foreach (var (name, json, key) in writers)
            {
                var paths = new List<string>();
                // Each writer's entry array is found under that writer's key and read back by
                // RelativePath.
                foreach (var entry in json[key].AsArray.Children)
                    paths.Add(entry["RelativePath"].Value);
                // The variant's name goes into both strings, so a failing assertion shows which
                // variant broke.
                Assert.Equal(name + ": new.dll, gone.dll", name + ": " + string.Join(", ", paths));
            }

            // Each reader variant, with the key it checks and the key it reads the entry array from.
            var readers = new (string name, Action<PatchDefinition, JSONNode> read, string checkedKey, string arrayKey)[]
            {
                ("UpdateFromJson", (p, n) => p.UpdateFromJson(n), "Initialize", "From"),
                ("FillFromJson", (p, n) => p.FillFromJson(n), "Entries", "IconFile="),
                ("Deserialize5", (p, n) => p.Deserialize5(n), "'.", "+x \""),
                ("DeserializeVersioned", (p, n) => p.DeserializeVersioned(n), "null", "HandleBundleUpdate"),
                ("DeserializeLegacy5", (p, n) => p.DeserializeLegacy5(n), "MB\n", "Reading signature"),
                ("Load", (p, n) => p.Load(n), "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", "Launcher update SAFE MODE: COMPLETED"),
                ("LoadAlternate", (p, n) => p.LoadAlternate(n), "\nGetRemoteUpdaterSafeModeIndexUrl() => ", "===> ["),
                ("LoadLegacy", (p, n) => p.LoadLegacy(n), "Operation", "macOS Updater: Failed to decompress .app bundle zip '"),
                ("ReadDefinition2", (p, n) => p.ReadDefinition2(n), "Entries", "Entries"),
                ("ReadDefinition3", (p, n) => p.ReadDefinition3(n), "Entries", "Entries"),
                ("ReadDefinition4", (p, n) => p.ReadDefinition4(n), "Entries", "Entries")
            };
            foreach (var (name, read, checkedKey, arrayKey) in readers)
            {
                var node = new JSONObject();
                // Both keys carry the same entry array, so the node passes the reader's check on
                // one key and supplies its read from the other.
                node.Add(checkedKey, source.AsJson()["Entries"]);
                node.Add(arrayKey, source.AsJson()["Entries"]);
                var target = new PatchDefinition();
                // Each reader gets a tree parsed from text.
                read(target, JSONNode.Parse(node.ToString()));
                Assert.Equal(name + ": new.dll, gone.dll", name + ": " + string.Join(", ", target.Entries.ConvertAll(e => e.RelativePath)));
            }
        }

        [Fact]
        public void PatchDefinitionEntryKeepsALocalWriteTime()
        {
            // The tests run off UTC (Launcher.Tests.runsettings), where a local time must not come back shifted by the offset.
            var local = new DateTime(2023, 5, 17, 8, 30, 12, DateTimeKind.Local);
            // A single entry with a local write time; every other field is left at its default.
            var source = new PatchDefinition
            {
                From = new Version("1.0.0"),
                To = new Version("1.1.0"),
                Hash = "patchhash",
                Entries = new List<PatchDefinitionEntry> { new PatchDefinitionEntry { RelativePath = "new.dll", LastWriting = local } }
            };

            var read = RoundTrip<PatchDefinition>(source.AsJson(), JSONTextMode.Compact);

            // No conversion here: the local time must come back tick for tick.
            Assert.Equal(local, read.Entries[0].LastWriting);
        }

        [Fact]
        public void MissingKeysReadAsTheReadersSay()
        {
            // Parsed once and given to each reader below, which must treat every key as missing.
            var empty = JSONNode.Parse("{}");

            var build = new BuildDefinition();
            build.FromJsonNode(empty);
            // Assert.Empty fails on null, so a missing key must give an empty array, not null.
            Assert.Empty(build.Entries);

            var updater = new UpdaterDefinition();
            updater.Deserialize(empty);
            // The version reads as an empty string, not null.
            Assert.Equal(string.Empty, updater.Version);
            Assert.Empty(updater.Entries);

            // Only the keys present are read; the other fields keep their values, Entries is reset.
            var patch = new PatchDefinition { Hash = "kept", TotalSize = 9, Entries = new List<PatchDefinitionEntry> { new PatchDefinitionEntry() } };
            // The definition starts with one entry, so the empty list afterwards shows Entries is
            // reset even though its key is absent.
            patch.ReadDefinition(JSONNode.Parse("{\"To\":\"3.0.0\"}"));
            Assert.Equal(new Version("3.0.0"), patch.To);
            Assert.Equal("kept", patch.Hash);
            Assert.Equal(9, patch.TotalSize);
            Assert.Empty(patch.Entries);
        }

        [Fact]
        public void SettingsOverrideAndSafeModeRoundTrip()
        {
            // Both flags are true, so a reader that skipped one would leave it false and fail.
            var read = RoundTrip<SettingsOverride>(new SettingsOverride { DebugMode = true, PatcherUpdaterSafeMode = true }.ToJsonTree(), JSONTextMode.Compact);
            Assert.True(read.DebugMode);
            Assert.True(read.PatcherUpdaterSafeMode);

            // A partial tree layers over the current flags.
            read.FromJsonTree(JSONNode.Parse("{\"DebugMode\":false}"));
            // DebugMode drops to false, while PatcherUpdaterSafeMode, absent from the tree, stays
            // true.
            Assert.False(read.DebugMode);
            Assert.True(read.PatcherUpdaterSafeMode);

            var safeMode = new UpdaterSafeModeDefinition { ArchiveName = "safe.zip", ExecutableToRun = "Launcher.sh" };
            var copy = new UpdaterSafeModeDefinition();
            // The safe mode definition travels as a string dictionary instead of JSON, and both
            // fields must survive.
            copy.FromDictionary(safeMode.ToDictionary());
            Assert.Equal("safe.zip", copy.ArchiveName);
            Assert.Equal("Launcher.sh", copy.ExecutableToRun);

            // A dictionary with one key changes only that field, and ExecutableToRun keeps its
            // earlier value.
            copy.FromDictionary(new Dictionary<string, string> { { "ArchiveName", "other.zip" } });
            Assert.Equal("other.zip", copy.ArchiveName);
            Assert.Equal("Launcher.sh", copy.ExecutableToRun);
        }

        [Fact]
        public void BuildsIndexAnswersLatestOldestAndAvailability()
        {
            // The array mixes three valid versions with text that is no version and a number. Only
            // the valid strings are kept, in their order.
            var index = new BuildsIndex();
            ((IJsonSerializable)index).FromJson(JSONNode.Parse("{\"AvailableBuilds\": [\"1.0.0\", \"not a version\", \"1.2.0\", 7, \"2.0.1\"]}"));

            Assert.Equal(3, index.AvailableBuilds.Count);
            // Oldest and latest are the smallest and largest kept versions, here 1.0.0 and 2.0.1.
            Assert.Equal(new Version("1.0.0"), index.GetOldestVersion());
            Assert.Equal(new Version("2.0.1"), index.GetLatestVersion());
            Assert.True(index.IsVersionAvailable(new Version("1.2.0")));
            Assert.False(index.IsVersionAvailable(new Version("1.3.0")));

            var copy = new BuildsIndex();
            // Writing and parsing again gives the same three versions in the same order.
            copy.Parse(JSONNode.Parse(index.ToJson().ToString()));
            Assert.Equal(new[] { "1.0.0", "1.2.0", "2.0.1" }, copy.AvailableBuilds.ConvertAll(v => v.ToString()));

            // A missing key reads as an empty list: no oldest or latest, nothing available.
            var empty = new BuildsIndex();
            empty.Parse(JSONNode.Parse("{}"));
            Assert.Empty(empty.AvailableBuilds);
            // With no versions, both ends read as null instead of throwing.
            Assert.Null(empty.GetOldestVersion());
            Assert.Null(empty.GetLatestVersion());
            Assert.False(empty.IsVersionAvailable(new Version("1.0.0")));
        }
    }
}
