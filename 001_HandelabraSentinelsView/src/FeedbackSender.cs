/*
 * Builds a Trello card from player feedback. SendFeedback appends multiplayer state and system
 * information to the description. It reads save and undo files, a zip of debug logs, the game logs
 * and the screenshot into the Attachments dictionary, then calls PostCard, which stores any error
 * in ResultMessage instead of throwing. The caller then calls AddNextAttachment repeatedly until
 * Attachments is empty. Each call uploads one entry to the card that PostCard created, so uploads
 * depend on PostCard having succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Manatee.Trello;
using Manatee.Trello.ManateeJson;
using Manatee.Trello.RestSharp;
using Handelabra.Sentinels.Engine.Model;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Sentinels.View
{
    public class FeedbackSender
    {
        private const string TrelloEmailAddress = "BOARD_EMAIL_PLACEHOLDER@boards.trello.com";
        private const string TrelloAppKey = "YOUR_TRELLO_APP_KEY";
        private const string TrelloUserToken = "YOUR_TRELLO_USER_TOKEN";
        private const string TrelloBoardID = "YOUR_TRELLO_BOARD_ID";
        private const string TrelloListID = "YOUR_TRELLO_LIST_ID"; // Bug Reports
        /// <summary>
        /// Set only by a successful PostCard. AddNextAttachment dereferences it.
        /// </summary>
        private Manatee.Trello.Card _card;
        public string ResultMessage { get; private set; }
        /// <summary>
        /// Keys are full paths or save file names, and only their file-name part is used as the
        /// uploaded name. Adding a key that already exists overwrites its data.
        /// </summary>
        public Dictionary<string, byte[]> Attachments { get; private set; }
        public string CardURL { get; private set; }

        /// <summary>
        /// PostCard failures come back in ResultMessage. Exceptions from steps outside the try
        /// blocks here, such as loading the continue game, propagate to the caller.
        /// </summary>
        public static FeedbackSender SendFeedback(string title, string description, string username, bool isBug, bool isFeature, string screenshotPath)
        {
            // Gathering system information in SystemInformation.cs is not done for multiplayer feedback, so do so here.
            if (MultiplayerManager.Initialized)
            {
                // The double asterisks are Markdown bold, which Trello renders in card
                // descriptions.
                description += Environment.NewLine + Environment.NewLine + "**Multiplayer:** Initialized";
                description += Environment.NewLine + "**Connected:** " + MultiplayerManager.IsConnected;
                if (!string.IsNullOrEmpty(MultiplayerManager.ConnectionError))
                    description += Environment.NewLine + "**Connection Error:** " + MultiplayerManager.ConnectionError;

                if (MultiplayerManager.IsInRoom)
                {
                    description += Environment.NewLine + "**In Game:** " + MultiplayerManager.RoomName;
                    description += Environment.NewLine + "**Is Team Leader:** " + MultiplayerManager.IsRoomMaster;
                    description += Environment.NewLine + "**Game Properties:** " + MultiplayerManager.Instance.Client.CurrentRoom.CustomProperties;
                    description += Environment.NewLine + Environment.NewLine + "**Local Player (ID " + MultiplayerManager.LocalPlayerID + "):** " + MultiplayerManager.Instance.Client.LocalPlayer;
                    description += Environment.NewLine + Environment.NewLine + "**Other Players:**";
                    // The local player is already listed above, so it is excluded here by ID.
                    foreach (var player in MultiplayerManager.PlayersInCurrentRoom.Where(p => p.Key != MultiplayerManager.LocalPlayerID))
                        description += Environment.NewLine + Environment.NewLine + "**Player ID " + player.Key + ":** " + player.Value;
                    if (UIGameView.Instance != null)
                        description += Environment.NewLine + Environment.NewLine + "**Remote Decision Answers:** " + MultiplayerManager.Instance.DecisionManager.RemoteDecisionAnswers.ToRecursiveString();
                }
                else
                    description += Environment.NewLine + "Not In Game";
            }

            // Add all the system information...
            description += Environment.NewLine + Environment.NewLine + EmailFeedback.SystemInformationText;

            FeedbackSender sender = new FeedbackSender();

            // Prepare the attachments
            sender.Attachments = new Dictionary<string, byte[]>();

            // Save files for the current game
            if (GameSerializer.HasContinue())
            {
                // Save continue
                string saveName = GameSerializer.GetContinueFileName();
                // The continue save is attached first, then each undo file of that loaded game.
                // AddSaveGameAttachment silently skips saves with no data.
                AddSaveGameAttachment(sender.Attachments, saveName);

                // Save undos
                Game game = GameSerializer.LoadContinue();
                var undoFiles = UndoManager.GetAvailableUndoFiles(game);
                foreach (var undoFile in undoFiles)
                    AddSaveGameAttachment(sender.Attachments, undoFile.Key);
            }

            // Do all of the multiplayer logs
            try
            {
                // Zip our debug text files (that way we can send more than 10 without issues)
                string[] debugFiles = Directory.GetFiles(Application.persistentDataPath, "debug-*.txt");
                if (debugFiles.Length > 0)
                {
                    // The logs are zipped entirely in memory. SimpleNameTransform stores each
                    // entry under its bare file name, and the byte array is taken only after
                    // CommitUpdate has written the archive. Any failure is logged, and the send
                    // continues without the zip.
                    MemoryStream outputZipStream = new MemoryStream();
                    ZipFile zipFile = new ZipFile(outputZipStream);
                    zipFile.NameTransform = new SimpleNameTransform();
                    zipFile.BeginUpdate();
                    foreach (string debugFile in debugFiles)
                        zipFile.Add(debugFile, CompressionMethod.Deflated, true);
                    zipFile.CommitUpdate();

                    // Attach
                    sender.Attachments["multiplayer-debug.zip"] = outputZipStream.ToArray();
                    zipFile.Close();
                    outputZipStream.Close();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error zipping/attaching multiplayer debug logs!");
                Debug.LogException(ex);
            }

            // As suggested in the Console tip "When you report your bug, attach the output_log.txt file from <file-location>."
            // Well, we might as well send the player log....
            string locationHint = null;
            Debug.Log("Player log path: " + locationHint);
            if (locationHint != null && File.Exists(locationHint))
            {
                try
                {
                    // We copy this because we don't want to take chances on some odd file access / locking issue.
                    // Plus, it's probably a smaller buffer size than we'd use for a plain file copy
                    string filePath = Path.Combine(Application.persistentDataPath, "PlayerLog.txt");
                    File.Copy(locationHint, filePath, true);
                    AddFileAttachment(sender.Attachments, filePath);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Could not copy player log file");
                    Debug.LogException(ex);
                }
            }

            // Ensure log files are closed
            if (UIGameView.Instance != null)
                UIGameView.Instance.CloseLogFileOutput();

            // AddFileAttachment ignores empty paths and missing files, so absent logs or a null
            // screenshot path are simply skipped.
            AddFileAttachment(sender.Attachments, GameSerializer.GetLogFilePath());
            AddFileAttachment(sender.Attachments, GameSerializer.GetLogCopyFilePath());
            AddFileAttachment(sender.Attachments, screenshotPath);

            Debug.Log("Attachments: " + sender.Attachments.Select(a => a.Key + " (" + a.Value.Length + ")").ToRecursiveString());
            // All attachment data is already in memory at this point, and only the card is created
            // now. Uploads are left to AddNextAttachment so the caller can pace them.
            sender.ResultMessage = sender.PostCard(title, description, username, isBug, isFeature);
            return sender;
        }

        /// <summary>
        /// Directory names pass through unchanged and file names are cut to their last segment,
        /// giving the zip flat entries. For example, a full path to debug-1.txt becomes just
        /// "debug-1.txt".
        /// </summary>
        private class SimpleNameTransform : INameTransform
        {
            public string TransformDirectory(string name)
            {
                return name;
            }

            public string TransformFile(string name)
            {
                return Path.GetFileName(name);
            }
        }

        /// <summary>
        /// The save is read through GameSerializer and keyed by its full save file name. Null or
        /// empty data adds nothing.
        /// </summary>
        private static void AddSaveGameAttachment(Dictionary<string, byte[]> attachments, string saveName)
        {
            byte[] saveFileData = GameSerializer.ReadGameData(saveName);
            if (saveFileData != null && saveFileData.Length > 0)
            {
                string saveFileName = GameSerializer.GetSaveFileFullName(saveName);
                attachments[saveFileName] = saveFileData;
            }
        }

        /// <summary>
        /// Read errors are logged and swallowed, so one unreadable file does not stop the feedback
        /// being sent. Files with empty contents are not attached.
        /// </summary>
        private static void AddFileAttachment(Dictionary<string, byte[]> attachments, string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                try
                {
                    byte[] fileData = File.ReadAllBytes(path);
                    if (fileData != null && fileData.Length > 0)
                        attachments[path] = fileData;
                }
                catch (Exception ex)
                {
                    Debug.Log("Exception adding file: " + path);
                    Debug.LogException(ex);
                }
            }
        }

        private string EmailCard(string title, string description, string username, bool isBug, bool isFeature)
        {
            string subject = title + " @" + username;
            if (isBug)
                subject += " #bug";
            if (isFeature)
                subject += " #feature";

            string subjectString = Uri.EscapeDataString(subject);
            string descriptionString = Uri.EscapeDataString(description);

            string fullURL = string.Format("mailto:{0}?subject={1}&body={2}", TrelloEmailAddress, subjectString, descriptionString);
            Application.OpenURL(fullURL);
            return null;
        }

        /// <summary>
        /// Returns null on success, after setting _card and CardURL. Otherwise it returns a
        /// red-marked message, and any exception is turned into such a message.
        /// </summary>
        private string PostCard(string title, string description, string username, bool isBug, bool isFeature)
        {
            // Fix for SSL/iOS (http://answers.unity3d.com/questions/792342/how-to-validate-an-ssl-certificate-when-using-httpw.html)
            ServicePointManager.ServerCertificateValidationCallback = delegate(object source, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
            {
                if (errors == SslPolicyErrors.None)
                    return true;
                if ((errors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0 || chain == null || certificate == null)
                    return false;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(new X509Certificate2(certificate));
            };

            Debug.Log("- Setting up Trello service...");
            try
            {
                // The Trello library's static serializer, REST client, log and credentials are set
                // on every call, before any board data is requested.
                var serializer = new ManateeSerializer();
                TrelloConfiguration.Serializer = serializer;
                TrelloConfiguration.Deserializer = serializer;
                TrelloConfiguration.JsonFactory = new ManateeFactory();
                TrelloConfiguration.RestClientProvider = new RestSharpClientProvider();
                TrelloConfiguration.Log = new TrelloLog();

                TrelloAuthorization.Default.AppKey = TrelloAppKey;
                TrelloAuthorization.Default.UserToken = TrelloUserToken;


                Debug.Log("- Retrieving board...");
                Board board = new Board(TrelloBoardID);
                Debug.Log("Board name is " + board.Name);
                
                Manatee.Trello.List list = null;
                Member member = null;
                if (board != null)
                {
                    Debug.Log("- Retrieving member...");
                    // Usernames are compared case-insensitively, so "Someone" matches "someone".
                    // If no board member matches, the error names the username that was entered.
                    member = board.Members.FirstOrDefault(m => m.UserName.ToLower() == username.ToLower());
                    if (member == null)
                        return "[FF0000]Error: Could not find Trello username @" + username;

                    Debug.Log("- Retrieving list...");
                    list = board.Lists.FirstOrDefault(l => l.Id == TrelloListID);
                    if (list == null)
                        return "[FF0000]Error: Could not look up Trello data, please try again.";
                }
                else
                    return "[FF0000]Error: Could not connect to Trello, please try again.";

                Debug.Log("- Adding card...");
                // The card is created first, then its description, member and labels are set on
                // it. Blue is always added, red for bugs and green for features, so a report
                // flagged as both gets three labels.
                _card = list.Cards.Add(title);

                // Details
                _card.Description = description;

                // Members
                _card.Members.Add(member);

                // Label
                if (isBug)
                    _card.Labels.Add(LabelColor.Red);
                if (isFeature)
                    _card.Labels.Add(LabelColor.Green);
                _card.Labels.Add(LabelColor.Blue);

                CardURL = _card.Url;
                return null;
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception posting to Trello");
                Debug.LogException(ex);
                return "[FF0000]Exception: " + ex.Message;
            }
        }

        /// <summary>
        /// Expects at least one entry, which is why the caller loops while Count &gt; 0. It uploads
        /// the first entry under its file name. After an IOException the entry is still removed and
        /// the failure is noted on the card. Any other exception propagates before removal and
        /// leaves the entry in place.
        /// </summary>
        public void AddNextAttachment()
        {
            var attachmentKVP = Attachments.FirstOrDefault();
            string fileName = Path.GetFileName(attachmentKVP.Key);
            try
            {
                Debug.Log("- Attaching file " + fileName + " (" + attachmentKVP.Value.Length + " bytes)...");
                _card.Attachments.Add(attachmentKVP.Value, fileName);
            }
            catch (System.IO.IOException ex)
            {
                Debug.LogError("Exception attaching file!");
                Debug.LogException(ex);
                // The stack trace is wrapped in a Markdown code block so it stays readable in the
                // card comment.
                _card.Comments.Add("Exception attaching file: " + fileName +  Environment.NewLine + "Exception: " + ex.Message +  Environment.NewLine + "```" + ex.StackTrace + "```");
            }

            // Remove the attachment so the caller can tell when all of them are done
            Attachments.Remove(attachmentKVP.Key);
        }
    }
}
