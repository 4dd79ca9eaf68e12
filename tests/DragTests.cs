/*
 * Plays the drag and drop game through a PlayerSession and checks what it prints. ShelfCard finds
 * a shelf card by the picture `show` prints for it, and the test drags that card onto Drop. It
 * then checks the score, the faces filled on the scale, a wrong card's flight back to the shelf
 * and the end score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: the drag and drop game and its weight animation.</summary>
public class DragTests {
	/// <summary>The shelf card that `show` draws with the word's picture, or another one.</summary>
	static string ShelfCard(PlayerSession session, string word, bool holding = true) {
		// Takes the first trimmed line that starts with Card and has an Image sprite; with holding
		// it must end in the word's sprite, otherwise it must not. First throws when no line
		// matches.
		string line = session.Run("show").Split('\n').Select(l => l.Trim())
			.First(l => l.StartsWith("Card") && l.Contains("Image sprite=") && l.EndsWith("sprite=" + word) == holding);
		// The card's object name is the text before "Image" on that line.
		return line.Substring(0, line.IndexOf("Image"));
	}

	[Fact]
	public void RightCardsGoOnTheScaleWrongOnesBackToTheShelf() {
		using var session = new PlayerSession();
		Assert.Contains("load scene DragAndDropGame", session.StartGame("Unit2", 1, 2));
		string word = session.Said();
		// A right card scores 2 and its picture fills the first face, and no new word is said at
		// once.
		string output = session.Run("drag " + ShelfCard(session, word) + " Drop", "show");
		Assert.Contains("ScoreCurrent text=\"2\"", output);
		Assert.Contains("Card1Face texture=" + word + "\n", output.Replace("\r", ""));
		Assert.DoesNotContain("Saying", output);
		// A wrong card leaves the score at 2, and the next word comes only after the two-second
		// wait.
		Assert.Contains("ScoreCurrent text=\"2\"", session.Run("drag " + ShelfCard(session, word, false) + " Drop", "show"));
		Assert.Contains("Saying", session.Run("wait 2"));

		string wrong = ShelfCard(session, session.Said(), false);
		// The card is found before the drop so that its home position can be compared once it has
		// flown back.
		DraggingCard card = GameObject.Find(wrong).GetComponent<DraggingCard>();
		Vector3 home = card.transform.position;
		output = session.Run("drag " + wrong + " Drop", "show");
		Assert.Contains("ScoreCurrent text=\"2\"", output);
		session.Run("wait 0.5");
		Assert.Equal("Shelf", card.transform.parent.name);
		// Positions are compared to two decimals after half a second.
		Assert.Equal(home.x, card.transform.position.x, 2);
		Assert.Equal(home.y, card.transform.position.y, 2);

		for (int i = 2; i <= 4; i++) {
			session.Run("drag " + ShelfCard(session, session.Said()) + " Drop", "wait 2");
			Assert.Contains("Card" + i + "Face texture=", session.Run("show"));
		}
		session.Run("drag " + ShelfCard(session, session.Said()) + " Drop", "wait 0.5");
		Assert.Contains("Card5Face texture=", session.Run("show"));
		Assert.Contains("play discard", session.Run("wait 2"));
		output = session.Run("show");
		// After the discard five faces still show textures and ten objects are hidden. The score
		// of 10 is five right cards at 2 each.
		Assert.Equal(5, PlayerSession.Count(output, "Face texture="));
		Assert.Equal(10, PlayerSession.Count(output, " hidden"));
		Assert.Contains("ScoreCurrent text=\"10\"", output);
		session.Restart(PlayerSession.BookWithTheSpecialPictureNamedAfterItsSound());
		session.StartGame("Unit2", 1, 2);
		for (int i = 0; i < 10; i++)
			session.Run("drag " + ShelfCard(session, session.Said() == "tv" ? "television" : session.Said()) + " Drop", "wait 2");
		Assert.Contains("GameEndScoreCurrent text=\"20\"", session.Run("show"));
	}
}
