// Stand-in for Manatee.Trello (Trello API client): boards are folders under persistentDataPath/Trello.
// A board folder <boardId> holds members.txt (one user name a line) and one folder per list (named by the
// list's id); each card added to a list is a text file <cardId>.txt there, its attachments copied into the
// folder <cardId> beside it. Nothing goes over the network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Manatee.Trello
{
	public static class TrelloConfiguration
	{
		/// <summary>
		/// These settings are never read, because no request goes out. Manatee.Trello needs them
		/// set before it can talk to Trello.
		/// </summary>
		public static object Serializer;
		public static object Deserializer;
		public static object JsonFactory;
		public static object RestClientProvider;
		public static Contracts.ILog Log;

		internal static string Folder
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Trello"); }
		}
	}

	public class TrelloAuthorization
	{
		public static readonly TrelloAuthorization Default = new TrelloAuthorization();

		/// <summary>
		/// Neither value is read or checked, since no request is made.
		/// </summary>
		public string AppKey;
		public string UserToken;
	}

	public enum LabelColor
	{
		Green,
		Red,
		Blue
	}

	public class Member
	{
		public string UserName { get; private set; }

		internal Member(string userName)
		{
			UserName = userName;
		}

		public override string ToString()
		{
			return UserName;
		}
	}

	public class Board
	{
		private readonly string folder;

		public string Id { get; private set; }
		/// <summary>
		/// This gives the id, not the board's name as Trello stores it.
		/// </summary>
		public string Name { get { return Id; } }

		public Board(string id)
		{
			Id = id;
			folder = Path.Combine(TrelloConfiguration.Folder, id);
		}

		public IEnumerable<Member> Members
		{
			get
			{
				string path = Path.Combine(folder, "members.txt");
				return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim().Length > 0).Select(l => new Member(l.Trim())).ToList() : new List<Member>();
			}
		}

		public IEnumerable<List> Lists
		{
			get
			{
				return Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal).Select(d => new List(d)).ToList() : new List<List>();
			}
		}
	}

	public class List
	{
		public string Id { get; private set; }
		public CardCollection Cards { get; private set; }

		internal List(string folder)
		{
			Id = Path.GetFileName(folder);
			Cards = new CardCollection(folder);
		}
	}

	public class CardCollection
	{
		private readonly string folder;

		internal CardCollection(string folder)
		{
			this.folder = folder;
		}

		public Card Add(string name)
		{
			Card card = new Card(folder, Guid.NewGuid().ToString("N").Substring(0, 24), name);
			card.Save();
			return card;
		}
	}

	public class Card
	{
		private readonly string file;
		private string description;

		public string Name { get; private set; }
		/// <summary>
		/// This is a file URI for the card's text file, not the card's page on the Trello website.
		/// </summary>
		public string Url { get { return new Uri(file).AbsoluteUri; } }
		public CardItems<Member> Members { get; private set; }
		public CardItems<LabelColor> Labels { get; private set; }
		public CardItems<string> Comments { get; private set; }
		public AttachmentCollection Attachments { get; private set; }

		internal Card(string folder, string id, string name)
		{
			Name = name;
			file = Path.Combine(folder, id + ".txt");
			Members = new CardItems<Member>(Save);
			Labels = new CardItems<LabelColor>(Save);
			Comments = new CardItems<string>(Save);
			Attachments = new AttachmentCollection(Path.Combine(folder, id));
		}

		public string Description
		{
			set
			{
				description = value;
				Save();
			}
		}

		internal void Save()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("Name: " + Name);
			text.AppendLine("Members: " + string.Join(", ", Members));
			text.AppendLine("Labels: " + string.Join(", ", Labels));
			text.AppendLine("Description:");
			text.AppendLine(description);
			foreach (string comment in Comments)
			{
				text.AppendLine("Comment:");
				text.AppendLine(comment);
			}
			File.WriteAllText(file, text.ToString());
		}
	}

	public class CardItems<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();
		private readonly Action changed;

		internal CardItems(Action changed)
		{
			this.changed = changed;
		}

		public void Add(T item)
		{
			items.Add(item);
			changed();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class AttachmentCollection
	{
		private readonly string folder;

		internal AttachmentCollection(string folder)
		{
			this.folder = folder;
		}

		public void Add(byte[] data, string name)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, name), data);
		}
	}
}

namespace Manatee.Trello.Contracts
{
	public interface ILog
	{
		void Debug(string message, params object[] parameters);
		void Error(Exception e, bool shouldThrow = true);
		void Info(string message, params object[] parameters);
	}
}

namespace Manatee.Trello.ManateeJson
{
	public class ManateeSerializer
	{
	}

	public class ManateeFactory
	{
	}
}

namespace Manatee.Trello.RestSharp
{
	public class RestSharpClientProvider
	{
	}
}
