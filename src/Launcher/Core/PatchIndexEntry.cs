/*
 * Maps a pair of versions, From and To, to and from SimpleJSON objects and text. The Read methods
 * and FromJson fill the two fields from a JSONNode. The Build methods and ToJson create a new
 * two-entry JSONObject from the fields. The Format methods and ToJsonString pass a built object to
 * WriteToStringBuilder and return the resulting string. Every Build, Format and ToJson path calls
 * ToString on both fields, so From and To must be set before any output is produced; a fresh
 * instance leaves them null.
 */
using Launcher.Core.Versioning;
using SimpleJSON;
using System.Text;

namespace Launcher.Core {
  /// <summary>
  /// The attribute lets serializers that honor [Serializable] store the two public fields directly,
  /// separately from the JSON methods below.
  /// </summary>
  [System.Serializable]
  public class PatchIndexEntry : IJsonSerializable {
    /// <summary>
    /// Start version of the entry. It stays null until a Read method or FromJson finds its guarding
    /// key, and each such hit replaces it.
    /// </summary>
    public Version From;
    /// <summary>
    /// End version of the entry, filled and replaced under the same rules as From.
    /// </summary>
    public Version To;

    /// <summary>
    /// Like every Read method here, each field is assigned only when its guarding key exists. A
    /// node missing a key leaves that field as it was rather than clearing it, so calling several
    /// Read methods in turn layers their results on one instance.
    /// </summary>
    public void ReadAlpha(JSONNode node) {
      if (node.HasKey("100%")) {
        From = new Version(node["\n\n"].Value);
      }
      if (node.HasKey("Adler32")) {
        To = new Version(node["PatcherUpdaterSafeMode => {0}\n"].Value);
      }
    }

    /// <summary>
    /// Like every Build method, this creates a new object on each call, with the From entry added
    /// before the To entry. If either field is still null, its ToString call throws a
    /// NullReferenceException before anything is returned.
    /// </summary>
    public JSONNode BuildAlpha() {
      JSONObject node = new JSONObject();
      node.Add(".", new JSONString(From.ToString()));
      node.Add("LastWriting", new JSONString(To.ToString()));
      return node;
    }

    public void ReadBravo(JSONNode node) {
      if (node.HasKey("] process FAILED! <=== - ")) {
        From = new Version(node[""].Value);
      }
      if (node.HasKey("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs")) {
        To = new Version(node["Launcher update completed."].Value);
      }
    }

    public JSONNode BuildBravo() {
      JSONObject node = new JSONObject();
      node.Add("0B/0B", new JSONString(From.ToString()));
      node.Add("Updating process in progress...", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// In Compact mode SimpleJSON writes no line breaks or indentation, so the two numbers passed
    /// here do not change the text. FormatAlpha and FormatEcho both serialize BuildLima and differ
    /// only in layout mode.
    /// </summary>
    public string FormatAlpha() {
      JSONNode node = BuildLima();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 4, 7, JSONTextMode.Compact);
      return builder.ToString();
    }

    public string FormatBravo() {
      JSONNode node = BuildIndia();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 0, 0, JSONTextMode.Compact);
      return builder.ToString();
    }

    public void ReadCharlie(JSONNode node) {
      if (node.HasKey("{0,6}:{1,6} |{2,20}| {3}")) {
        From = new Version(node["LastWriting"].Value);
      }
      if (node.HasKey("u")) {
        To = new Version(node["\nRemote URL => "].Value);
      }
    }

    /// <summary>
    /// Reads the same keys that ToJson writes, so passing ToJson output back in restores both
    /// fields, as far as Version parses its own ToString text. A missing key leaves that field
    /// untouched instead of resetting it.
    /// </summary>
    public void FromJson(JSONNode node) {
      if (node.HasKey("From")) {
        From = new Version(node["From"].Value);
      }
      if (node.HasKey("To")) {
        To = new Version(node["To"].Value);
      }
    }

    public void ReadDelta(JSONNode node) {
      if (node.HasKey("\nGetRemotePatchesIndexUrl() => ")) {
        From = new Version(node["Context is set to dirty: updater restart required. The files "].Value);
      }
      if (node.HasKey("Installation Path Too Long")) {
        To = new Version(node["\n"].Value);
      }
    }

    public void ReadEcho(JSONNode node) {
      if (node.HasKey("null")) {
        From = new Version(node["Commandline arguments: "].Value);
      }
      if (node.HasKey("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/SmartDownloader.cs")) {
        To = new Version(node["PatcherUpdaterSafeMode => {0}\n"].Value);
      }
    }

    public void ReadFoxtrot(JSONNode node) {
      if (node.HasKey("")) {
        From = new Version(node["===> ["].Value);
      }
      if (node.HasKey("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs")) {
        To = new Version(node[" "].Value);
      }
    }

    public void ReadGolf(JSONNode node) {
      if (node.HasKey("\n")) {
        From = new Version(node[" in "].Value);
      }
      if (node.HasKey("DeleteOldFile")) {
        To = new Version(node["Size"].Value);
      }
    }

    public string FormatCharlie() {
      JSONNode node = BuildMike();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 5, 0, JSONTextMode.Compact);
      return builder.ToString();
    }

    public string FormatDelta() {
      JSONNode node = BuildPapa();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 6, 5, JSONTextMode.Compact);
      return builder.ToString();
    }

    public void ReadHotel(JSONNode node) {
      if (node.HasKey("Hash")) {
        From = new Version(node["DeleteOldFile"].Value);
      }
      if (node.HasKey("desktop.ini")) {
        To = new Version(node["/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs"].Value);
      }
    }

    public string FormatEcho() {
      JSONNode node = BuildLima();
      StringBuilder builder = new StringBuilder();
      // In Indent mode the first number is the base indent and the second is the step. With 8 and
      // 3, each entry line starts with 11 spaces and the closing brace with 8.
      node.WriteToStringBuilder(builder, 8, 3, JSONTextMode.Indent);
      return builder.ToString();
    }

    public JSONNode BuildCharlie() {
      JSONObject node = new JSONObject();
      node.Add("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(From.ToString()));
      node.Add("OS: ", new JSONString(To.ToString()));
      return node;
    }

    public JSONNode BuildDelta() {
      JSONObject node = new JSONObject();
      node.Add(".", new JSONString(From.ToString()));
      node.Add("Cannot download the updater safe mode INDEX. Falling back on normal self-update process.", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// FormatFoxtrot and FormatLima both write BuildEcho in Compact mode, so they return the same
    /// string even though their indent numbers differ.
    /// </summary>
    public string FormatFoxtrot() {
      JSONNode node = BuildEcho();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 3, 7, JSONTextMode.Compact);
      return builder.ToString();
    }

    public JSONNode BuildEcho() {
      JSONObject node = new JSONObject();
      node.Add(" - Type: ", new JSONString(From.ToString()));
      node.Add("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", new JSONString(To.ToString()));
      return node;
    }

    public JSONNode BuildFoxtrot() {
      JSONObject node = new JSONObject();
      node.Add("No current version found. A full repair may be required.", new JSONString(From.ToString()));
      node.Add("https://api.updates.example/downloads?type=TPV", new JSONString(To.ToString()));
      return node;
    }

    public string FormatGolf() {
      JSONNode node = BuildAlpha();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 3, 8, JSONTextMode.Compact);
      return builder.ToString();
    }

    public JSONNode BuildGolf() {
      JSONObject node = new JSONObject();
      node.Add("\nGetRemoteUpdaterSafeModeIndexUrl() => ", new JSONString(From.ToString()));
      node.Add("] process INCOMPLETE: restart is needed! <===", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// FormatHotel and FormatKilo make the same call on BuildQuebec with 0 and 8 in Indent mode, so
    /// their output is identical. Entries are indented by 8 spaces and the closing brace sits at
    /// column zero.
    /// </summary>
    public string FormatHotel() {
      JSONNode node = BuildQuebec();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 0, 8, JSONTextMode.Indent);
      return builder.ToString();
    }

    /// <summary>
    /// Compact form of ToJson: one line with the From and To entries and no whitespace between
    /// tokens. The indent numbers are ignored in this mode, so ToJsonStringAlt returns exactly the
    /// same text.
    /// </summary>
    public string ToJsonString() {
      JSONNode node = ToJson();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 2, 8, JSONTextMode.Compact);
      return builder.ToString();
    }

    public void ReadIndia(JSONNode node) {
      if (node.HasKey("Entries")) {
        From = new Version(node["SHA1"].Value);
      }
      if (node.HasKey("SoftwareVersion => ")) {
        To = new Version(node["\""].Value);
      }
    }

    /// <summary>
    /// With 4 and 3 in Indent mode, entry lines get 7 spaces and the closing brace gets 4.
    /// </summary>
    public string FormatIndia() {
      JSONNode node = BuildJuliett();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 4, 3, JSONTextMode.Indent);
      return builder.ToString();
    }

    public JSONNode BuildHotel() {
      JSONObject node = new JSONObject();
      node.Add("Hash", new JSONString(From.ToString()));
      node.Add("Download canceled", new JSONString(To.ToString()));
      return node;
    }

    public JSONNode BuildIndia() {
      JSONObject node = new JSONObject();
      node.Add("pro", new JSONString(From.ToString()));
      node.Add("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", new JSONString(To.ToString()));
      return node;
    }

    public JSONNode BuildJuliett() {
      JSONObject node = new JSONObject();
      node.Add("MB\n", new JSONString(From.ToString()));
      node.Add("\nGetTempPath() => ", new JSONString(To.ToString()));
      return node;
    }

    public void ReadJuliett(JSONNode node) {
      if (node.HasKey("Update process completed. Applied {0} patches with {1} operations.")) {
        From = new Version(node["Decompressing new launcher application..."].Value);
      }
      if (node.HasKey("Download canceled.")) {
        To = new Version(node["Not enough disk space for the update. Required space [{0}], available space [{1}]"].Value);
      }
    }

    public void ReadKilo(JSONNode node) {
      if (node.HasKey("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs")) {
        From = new Version(node["]"].Value);
      }
      if (node.HasKey("===> Debug Mode: ENABLED <===")) {
        To = new Version(node["Tried to download [{0}] for [{1}] times, but failed."].Value);
      }
    }

    public JSONNode BuildKilo() {
      JSONObject node = new JSONObject();
      node.Add("Background Launcher Updating", new JSONString(From.ToString()));
      node.Add("\"", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// Leaves both fields null. FromJson, a Read method or a serializer must fill them before any
    /// Build, Format or ToJson call, which would otherwise throw.
    /// </summary>
    public PatchIndexEntry() {
    }

    public void ReadLima(JSONNode node) {
      if (node.HasKey("MHz (")) {
        From = new Version(node["Update context points to "].Value);
      }
      if (node.HasKey("{0}_{1}_uncompressed")) {
        To = new Version(node["Fixed file attributes: {0}"].Value);
      }
    }

    public JSONNode BuildLima() {
      JSONObject node = new JSONObject();
      node.Add("\r\n", new JSONString(From.ToString()));
      node.Add("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// Same builder as FormatHotel but with 5 and 4, so entries are indented by 9 spaces and the
    /// closing brace by 5.
    /// </summary>
    public string FormatJuliett() {
      JSONNode node = BuildQuebec();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 5, 4, JSONTextMode.Indent);
      return builder.ToString();
    }

    public string FormatKilo() {
      JSONNode node = BuildQuebec();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 0, 8, JSONTextMode.Indent);
      return builder.ToString();
    }

    public JSONNode BuildMike() {
      JSONObject node = new JSONObject();
      node.Add("Cannot retrieve any new version...", new JSONString(From.ToString()));
      node.Add("Downloading", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// Writes the two keys that FromJson reads, From first, which keeps the two methods a matching
    /// pair. Renaming a key here without changing FromJson would make saved entries load with both
    /// fields left at their previous values.
    /// </summary>
    public JSONNode ToJson() {
      JSONObject node = new JSONObject();
      node.Add("From", new JSONString(From.ToString()));
      node.Add("To", new JSONString(To.ToString()));
      return node;
    }

    public void ReadMike(JSONNode node) {
      if (node.HasKey("RunDiskSpaceCheck")) {
        From = new Version(node["===> ["].Value);
      }
      if (node.HasKey("StartJobs")) {
        To = new Version(node["Added new file: {0}"].Value);
      }
    }

    public string FormatLima() {
      JSONNode node = BuildEcho();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 2, 0, JSONTextMode.Compact);
      return builder.ToString();
    }

    public void ReadNovember(JSONNode node) {
      if (node.HasKey("Version")) {
        From = new Version(node["[{0}] with expected attributes of [{1}]. Found [{2}]"].Value);
      }
      if (node.HasKey("The signature file appears to be corrupt.")) {
        To = new Version(node["\nRemote URL => "].Value);
      }
    }

    public void ReadOscar(JSONNode node) {
      if (node.HasKey("open")) {
        From = new Version(node["Applying delta"].Value);
      }
      if (node.HasKey("Launcher update completed.")) {
        To = new Version(node["\\f"].Value);
      }
    }

    /// <summary>
    /// Format methods do not pair with the Build method of the same letter: this one serializes
    /// BuildDelta. Check which builder a formatter calls before changing that builder's keys, since
    /// several formatters can share one.
    /// </summary>
    public string FormatMike() {
      JSONNode node = BuildDelta();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 5, 4, JSONTextMode.Compact);
      return builder.ToString();
    }

    /// <summary>
    /// BuildNovember and BuildQuebec both put From under the same key, so text from either carries
    /// the start version in the same place and differs only in the To key.
    /// </summary>
    public JSONNode BuildNovember() {
      JSONObject node = new JSONObject();
      node.Add("Size", new JSONString(From.ToString()));
      node.Add("chmod", new JSONString(To.ToString()));
      return node;
    }

    public JSONNode BuildOscar() {
      JSONObject node = new JSONObject();
      node.Add("Unchanged file: {0}", new JSONString(From.ToString()));
      node.Add("Updating process FAILED! The Launcher has not enough privileges to write into its folder!", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// Produces the same string as ToJsonString, because Compact mode ignores the indent arguments
    /// that are the only difference between the two calls.
    /// </summary>
    public string ToJsonStringAlt() {
      JSONNode node = ToJson();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Compact);
      return builder.ToString();
    }

    public string FormatNovember() {
      JSONNode node = BuildFoxtrot();
      StringBuilder builder = new StringBuilder();
      node.WriteToStringBuilder(builder, 8, 1, JSONTextMode.Compact);
      return builder.ToString();
    }

    public JSONNode BuildPapa() {
      JSONObject node = new JSONObject();
      node.Add("true", new JSONString(From.ToString()));
      node.Add("]. Found [", new JSONString(To.ToString()));
      return node;
    }

    public void ReadPapa(JSONNode node) {
      if (node.HasKey("/Users/Temp/TPVirtual/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs")) {
        From = new Version(node["\"\n"].Value);
      }
      if (node.HasKey("DecompressSafeModeArchive")) {
        To = new Version(node["debug_report_pregame.txt"].Value);
      }
    }

    public JSONNode BuildQuebec() {
      JSONObject node = new JSONObject();
      node.Add("Size", new JSONString(From.ToString()));
      node.Add("UpdateFailed", new JSONString(To.ToString()));
      return node;
    }

    /// <summary>
    /// Each successful read assigns a new Version instance rather than changing the existing one.
    /// Any Version object obtained earlier from From or To therefore keeps its old value after this
    /// call.
    /// </summary>
    public void ReadQuebec(JSONNode node) {
      if (node.HasKey("The patch ")) {
        From = new Version(node["TryCheckForSafeModeLockFile"].Value);
      }
      if (node.HasKey("")) {
        To = new Version(node["UpdateCompleted"].Value);
      }
    }
  }
}
