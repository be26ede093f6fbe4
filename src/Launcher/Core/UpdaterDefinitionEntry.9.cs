using System;
using System.IO;
using CalviTor.Patch.Core.IO;

namespace Launcher.Core {
    public partial class UpdaterDefinitionEntry : WVWWWWWVWVVWWWVWVVVWVWWWVVVVWWVWVVVWVVWWWWWWVVV {
        /// <summary>
        /// Reads one entry back from a node. Each of the six properties is assigned only when its
        /// guard call on the node returns true. Otherwise the property keeps whatever value it
        /// already had, so reading a partial node into a reused instance leaves stale values in the
        /// fields it skips.
        /// </summary>
        public void VWWWVWWWVVWWWWWWVVVVWVVWWWWVWVWWWWVVWVVVWWWVVVW(WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW node) {
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("")) {
                // The stored integer is cast straight to PatchOperation. C# does not range-check
                // enum casts, so an integer with no named member still becomes an Operation value.
                Operation = (PatchOperation) node["A restart is needed!"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs")) {
                RelativePath = node[" ["].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Entries")) {
                // The integer is cast to FileAttributes as raw flag bits. Unknown bits are kept,
                // and a combined value such as Hidden | ReadOnly survives the round trip
                // unchanged.
                Attributes = (FileAttributes) node["The signature file uses a newer file format than this program can handle."].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("No updater definition found. The Launcher cannot be validated or updated.")) {
                // DateTime.Parse uses the current culture and throws FormatException when the text
                // is not a recognizable date. The whole read then stops partway, with the
                // properties before this line already assigned.
                LastWriting = DateTime.Parse(node["RollbackSafeModeUpdate"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW);
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking GalsaRix Virtual from running.\n\nPlease add GalsaRix Virtual as a trusted application, and try again.")) {
                // Size shares the integer accessor used for the enum fields, so it holds whatever
                // range that accessor returns.
                Size = node["Creating chunk map"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW(".")) {
                Hash = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
        }

        /// <summary>
        /// Builds a fresh node holding all six properties. Every field is always written, with no
        /// guard, so a node from here always carries the full set of keys.
        /// </summary>
        public WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW WVVWVWWWWVWVWWVVWWVVVWWWVWVVWVWVWVVWWWVWVWWVWWW() {
            VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW writer = new VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW();
            // Operation is stored as its underlying int, so the read side has to cast it back with
            // the same enum.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("GetLocalVersion", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Operation));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW(" - Family: ", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(RelativePath));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Attributes));
            // LastWriting is written as text through a custom ToString format. The matching read
            // side uses DateTime.Parse without a format, so the round trip depends on Parse
            // recognizing that text. Precision the format drops, such as sub-second parts, is
            // lost.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW(" - Type: ", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(LastWriting.ToString("RollbackSafeModeUpdate")));
            // Size goes into the integer node type. A value outside that type's range would not
            // round-trip.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("{0}{1}{2}", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW(Size));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("ArchiveName", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(Hash));
            return writer;
        }

        /// <summary>
        /// Second reader with the same shape as the first: guarded, per-property, and leaving
        /// absent fields untouched.
        /// </summary>
        public void WWWVWVWVVWVWVVVVVVVWWWWWVWVWWVWWWVVVVVVVWVVWWVV(WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW node) {
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("The following files are not valid after debug validation: ")) {
                Operation = (PatchOperation) node[", "].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW(".app")) {
                RelativePath = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("]. Found [")) {
                Attributes = (FileAttributes) node["The response stream for "].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("\nGetTempPath() => ")) {
                // Same culture-sensitive parse as the first reader. A bad value throws and leaves
                // the earlier assignments in place.
                LastWriting = DateTime.Parse(node["StartJobs"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW);
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Unable to start the Launcher at ")) {
                Size = node["*"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("ArchiveName")) {
                Hash = node["\n            #!/bin/bash\n\n            OLD_APP_PATH='"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
        }

        /// <summary>
        /// Second writer. Like the first, it always emits all six properties, each under its own
        /// key.
        /// </summary>
        public WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW VWWWWWVWVVVWWWVVWWVVWVWWVWVWWVWWVVWWVVWWVVWVWVV() {
            VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW writer = new VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW();
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("Initialize", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Operation));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("Update", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(RelativePath));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("File {0}/{1}", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Attributes));
            // This date format string must be one that the paired reader's DateTime.Parse can
            // handle, or reading the node back throws.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("RelativePath", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(LastWriting.ToString("Initialize")));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW(Size));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW(" - ", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(Hash));
            return writer;
        }

        /// <summary>
        /// Third writer with the same six-field layout. Attributes and Operation are narrowed to
        /// int before wrapping.
        /// </summary>
        public WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW WVVWVWVVVWWWWWWVWWVWWWWWVVVVWWVVWVWVVWVVWVWWWVV() {
            VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW writer = new VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW();
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("Pending update!", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Operation));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW(") is an invalid HTTP resource.", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(RelativePath));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("{0,6}:{1,6} |{2,20}| {3}", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Attributes));
            // The date is again formatted with a custom pattern. Characters in the pattern that
            // are .NET format specifiers are replaced by date parts, and the rest are copied
            // literally.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("]. Found [", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(LastWriting.ToString("Downloaded patch archive {0}_{1}.")));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("GPU: ", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW(Size));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("===> [", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(Hash));
            return writer;
        }

        /// <summary>
        /// Third reader. The guards are independent, so any subset of properties may be filled from
        /// one node.
        /// </summary>
        public void WWVWWWVWWVWVWVWWVVWVVVVVVWWVWVVVWWWWVWWVVWWWVVV(WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW node) {
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Download")) {
                Operation = (PatchOperation) node["IsUpdateAvailable"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Cannot retrieve local version: ")) {
                RelativePath = node["From"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Fixed attributes for {0}")) {
                Attributes = (FileAttributes) node["00"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("] process FAILED! <=== - ")) {
                // DateTime.Parse also throws ArgumentNullException when the accessor returns null.
                LastWriting = DateTime.Parse(node["Entries"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW);
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("Decompressing patch {0} to {1}...")) {
                Size = node["*"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("\nRemote URL => ")) {
                Hash = node["Fixed file attributes: {0}"].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
        }

        /// <summary>
        /// Fourth reader, with the same partial-update behavior: missing fields keep their previous
        /// values.
        /// </summary>
        public void VVWVWVVVWVWVVVWWVVVVWVWVWVWWVVVVVWWWVVVVWVVVVVW(WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW node) {
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("GetVersionFilePath() => ")) {
                Operation = (PatchOperation) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("[")) {
                RelativePath = node["No current version found. A full repair may be required."].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW(" generated an exception.")) {
                // The raw integer becomes FileAttributes flags without validation.
                Attributes = (FileAttributes) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("] process STARTED! <===")) {
                // Parsing can fail here after Operation, RelativePath and Attributes have already
                // been set, leaving the instance half updated.
                LastWriting = DateTime.Parse(node[", Found: "].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW);
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW("RootPath => ")) {
                Size = node["DBG"].WWVVVVWVWWWWVVVVWVWWVVVWWVVWVVWVWVWWVVWVWVVWVWV;
            }
            if (node.WVWVWWWWVWVVVWVVWWWVVVWVWWVWVWVWVWWWWVWWVWWWWVW(".")) {
                Hash = node["] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch."].WWWVWVWWVVWVVVVVWVWVVWWVWWWVWWVWWWVVVVVVWWVVWVW;
            }
        }

        /// <summary>
        /// Fourth writer. It emits all six values, so any node it produces satisfies every guard
        /// its paired reader checks for.
        /// </summary>
        public WWVWWWWWWVWVVWVWWWVWWWWVWWVVWWVWVWWVWVVVWWVVWWW WVVWWWVVVVVVVVWWWWVWVVWVVWWWVWVWWVWWVVVVVVWWVVV() {
            VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW writer = new VWWWVWWVVWVWWVWVWWWVWWWVWVWVVWWVWVWVVVVWWVVVVVW();
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("StartCheckingForLauncherUpdates", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Operation));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW(".DS_Store", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(RelativePath));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW((int) Attributes));
            // The text stored here must parse back with DateTime.Parse under the reading machine's
            // culture. A node written under one culture and read under another can fail to parse.
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("GetPatchesIndex", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(LastWriting.ToString("HandleBundleUpdate")));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new VWVVVWWWWWVWWWWWWWVVVVWWWWWWVVVWVWWVWVVWWWWVWWW(Size));
            writer.VWWVVWWWVVVVWVVWWWWVWVVWWWWWVWWWVWVWVVVVVVVVWVW("Unable to start the application\n", new VWVWVWVWVWWVWVVVVWVVWWWVWWWWVWWWWWVWWWWVWVWWWVV(Hash));
            return writer;
        }
    }
}
