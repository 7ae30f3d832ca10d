/*
 * Exercises the note editor panel of the listings form, where each note is a file under /Notes
 * named after the note. Helpers open the panel, add a note and type a name into the list's
 * in-place label edit, committing it through the edit control's EndEdit. The tests then check the
 * files on disk after adding, saving, renaming, deleting, reaching the thousand-note limit and
 * importing Outlook notes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using zalrador.outlook;
using static dalrotix.Tests.Harness;

namespace dalrotix.Tests
{
	public class NotesTests
	{
		/// <summary>
		/// Pumps so the panel is shown before the editor is returned.
		/// </summary>
		private static noteeditorcontrol1 OpenNotes(listings form)
		{
			Click(form, "pictureBoxNotes_Click");
			Pump();
			noteeditorcontrol1 editor = Get<noteeditorcontrol1>(form, "_noteEditorControl");
			Assert.True(editor.Visible);
			return editor;
		}

		/// <summary>
		/// Types a name over the list's open label edit and ends it, as Enter does.
		/// </summary>
		private static void TypeName(noteeditorcontrol1 editor, string name)
		{
			ListView notes = Get<ListView>(editor, "listViewNotes");
			object itemControl = Get<object>(notes, "item_control");
			// Clearing first makes the next assignment a real text change even when the name
			// equals the current text, as when a note is renamed to its own name.
			Get<TextBox>(itemControl, "edit_text_box").Text = "";
			Get<TextBox>(itemControl, "edit_text_box").Text = name;
			Call(itemControl, "EndEdit", Get<ListViewItem>(itemControl, "edit_item"));
			Pump();
		}

		private static void AddNote(noteeditorcontrol1 editor, string name)
		{
			// The add button starts a label edit on a new row, which TypeName then names.
			Click(editor, "buttonNoteAdd_Click");
			TypeName(editor, name);
		}

		[Fact]
		public void ANoteIsAddedEditedSavedRenamedAndDeleted()
		{
			listings form = Start();
			try
			{
				noteeditorcontrol1 editor = OpenNotes(form);
				ListView notes = Get<ListView>(editor, "listViewNotes");
				AddNote(editor, "Shopping");
				Assert.True(File.Exists("/Notes/Shopping"));

				SelectRows(notes, "Shopping");
				// A leftover .BACKUP file must be gone after a successful save. A save made after
				// the note file was deleted writes the file anew.
				File.WriteAllText("/Notes/Shopping.BACKUP", "left by a failed save");
				Get<TextBox>(editor, "textBoxNote").Text = "milk, bread";
				Assert.True(Get<Button>(editor, "buttonSave").Enabled);
				Click(editor, "buttonSave_Click");
				Assert.Equal("milk, bread", File.ReadAllText("/Notes/Shopping"));
				Assert.False(File.Exists("/Notes/Shopping.BACKUP"));

				File.Delete("/Notes/Shopping");
				Get<TextBox>(editor, "textBoxNote").Text = "milk, bread, eggs";
				Click(editor, "buttonSave_Click");
				Assert.Equal("milk, bread, eggs", File.ReadAllText("/Notes/Shopping"));

				// Double-clicking starts a rename: the file moves to the new name with its
				// content, and renaming to the same name again passes without error.
				Click(editor, "listViewNotes_DoubleClick");
				TypeName(editor, "Groceries");
				Assert.Equal("milk, bread, eggs", File.ReadAllText("/Notes/Groceries"));
				Assert.False(File.Exists("/Notes/Shopping"));
				Click(editor, "listViewNotes_DoubleClick");
				TypeName(editor, "Groceries");

				AddNote(editor, "Ideas");
				Assert.True(File.Exists("/Notes/Ideas"));
				// The list is reloaded before both notes are selected. Answering Yes to the
				// confirmation removes every file and every row.
				Call(editor, "LoadNotesList");
				SelectRows(notes, "Groceries", "Ideas");
				DialogAnswer = DialogResult.Yes;
				Click(editor, "buttonNoteDelete_Click");
				Assert.Contains("Delete Note Confirmation", DialogsSeen);
				Assert.Empty(Directory.GetFiles("/Notes"));
				Assert.Equal(0, notes.Items.Count);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ARenameToAnIllegalOrTakenNameIsRefused()
		{
			listings form = Start();
			try
			{
				noteeditorcontrol1 editor = OpenNotes(form);
				AddNote(editor, "First");
				AddNote(editor, "Second");

				SelectRows(Get<ListView>(editor, "listViewNotes"), "First");
				Click(editor, "listViewNotes_DoubleClick");
				// A name containing ':' is refused and the row reverts to First. A name already
				// taken is refused with Rename Error.., and no file changes.
				TypeName(editor, "a:b");
				Assert.Contains("Note name not allowed.", DialogsSeen);
				Assert.True(WaitFor(delegate { return Row(Get<ListView>(editor, "listViewNotes"), "First") != null; }, 5));
				TypeName(editor, "Second");
				Assert.Contains("Rename Error..", DialogsSeen);
				string[] files = Directory.GetFiles("/Notes");
				Array.Sort(files);
				Assert.Equal(new string[] { "/Notes/First", "/Notes/Second" }, files);

				Assert.True(WaitFor(delegate { return Row(Get<ListView>(editor, "listViewNotes"), "First") != null; }, 5));
				TypeName(editor, "First");
				// Adding a note under a taken name gives a second rename error. The save that
				// follows leaves the existing Second file empty.
				AddNote(editor, "Second");
				Assert.Equal(2, DialogsSeen.FindAll(delegate (string title) { return title == "Rename Error.."; }).Count);
				Get<TextBox>(editor, "textBoxNote").Text = "typed";
				Click(editor, "buttonSave_Click");
				Assert.Equal("", File.ReadAllText("/Notes/Second"));
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void NoMoreThanAThousandNotesAreAdded()
		{
			listings form = Start();
			try
			{
				// A thousand files already in /Notes reach the limit, so the add is refused and
				// the list stays at 1000 rows.
				Directory.CreateDirectory("/Notes");
				for (int i = 0; i < 1000; i++)
					File.WriteAllText("/Notes/Note " + i, "");
				noteeditorcontrol1 editor = OpenNotes(form);
				Click(editor, "buttonNoteAdd_Click");
				Assert.Contains("Maximum number of notes reached", DialogsSeen);
				Assert.Equal(1000, Get<ListView>(editor, "listViewNotes").Items.Count);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void PickedOutlookNotesAreWrittenToTheIPod()
		{
			listings form = Start();
			try
			{
				// OLNotes creates two notes in Outlook; NoteIsPresent matches a title regardless
				// of case.
				OLNotes outlook = new OLNotes();
				outlook.CreateNewOutlookNote("Trip: packing", "tent\r\nstove");
				outlook.CreateNewOutlookNote("Birthdays", "May 4");
				Assert.True(outlook.NoteIsPresent("birthdays"));
				Assert.False(outlook.NoteIsPresent("Recipes"));

				noteeditorcontrol1 editor = OpenNotes(form);
				Click(editor, "buttonBarOutlook_Click");
				NotesOutlook import = Get<NotesOutlook>(editor, "_impOutlook");
				CheckedListBox list = Get<CheckedListBox>(import, "checkedListBoxNotes");
				Assert.Equal(2, list.Items.Count);
				// Importing both checked notes writes each as a note file and closes the import
				// window. The ':' in a title becomes '_' in the file name, and line breaks in the
				// body are kept.
				list.SetItemChecked(0, true);
				list.SetItemChecked(1, true);
				Click(import, "buttonImport_Click");

				Assert.False(import.Visible);
				Assert.Equal("May 4", File.ReadAllText("/Notes/Birthdays"));
				Assert.Equal("tent\r\nstove", File.ReadAllText("/Notes/Trip_ packing"));
				Assert.Equal(2, Get<ListView>(editor, "listViewNotes").Items.Count);
			}
			finally
			{
				Stop(form);
			}
		}
	}
}
