/*
 * Plays Ball1 through Esempio as a player would, one test per game behaviour. Each test saves a
 * level and a training flag, starts a game, sends down, up and wait commands, and then checks the
 * returned screen text, the saved settings, the captured console output and the scene objects.
 * xUnit builds a new instance for each test, so the constructor empties the shared settings file
 * every time. mira turns a wanted launch velocity into a screen press, finche waits for some text
 * to appear, and tira puts them together into a whole throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Un test per lavoro del gioco, giocato sulla scena e sui fotogrammi dell'esempio, come farebbe un giocatore.
public class LavoriTests
{
	Esempio gioco;
	string schermo;
	/// <summary>
	/// Collects whatever is written to Console, such as the lines the ad stub prints, so that tests
	/// can assert on it.
	/// </summary>
	StringWriter console=new StringWriter();

	public LavoriTests()
	{
		PlayerPrefs.path=Path.Combine(Path.GetTempPath(),"ball1-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		Console.SetOut(console);
	}

	void avvia(int livello,int training=0)
	{
		PlayerPrefs.SetInt("livello",livello);
		PlayerPrefs.SetInt("training",training);
		gioco=new Esempio();
		// Runs 60 frames, 1.2 seconds of game time, before the first check.
		schermo=gioco.Esegui("wait 60");
	}

	string esegui(string comando) => schermo=gioco.Esegui(comando);

	// Tiene premuto il punto dello schermo che da' alla palla la velocita' (vx, vy), poi rilascia.
	string mira(float vx,float vy)
	{
		// Presses at the ball position minus 0.4 times the velocity; for (-4.6, 7.8) the press
		// lands 1.84 units right of the ball and 3.12 units below it.
		Vector3 punto=Camera.main.WorldToScreenPoint(gioco.palla.transform.position-new Vector3(vx,vy,0)*0.4f);
		// The cast truncates the pixel position, so the resulting shot can differ slightly from
		// the exact velocity asked for.
		return esegui("down "+(int)punto.x+" "+(int)punto.y);
	}

	// Manda fotogrammi finche' lo schermo non mostra la parte (400 al massimo); torna tutti gli schermi.
	string finche(string parte)
	{
		StringBuilder tutto=new StringBuilder();
		// The first frame always runs, so text that is already on screen does not end the wait at
		// once; after 400 frames it stops without failing.
		for(int i=0;i<400 && (i==0 || !schermo.Contains(parte));i++){tutto.Append(esegui("wait 1"));}
		return tutto.ToString();
	}

	// Tira e aspetta che la palla torni in mano.
	string tira(float vx,float vy)
	{
		mira(vx,vy);
		// Waits for in flight and then for in hand, so the result holds every screen from the
		// release to the ball's return.
		return esegui("up")+finche("ball in flight")+finche("ball in hand");
	}

	void tocca(string bottone)
	{
		// Reads the button's pixel position as schermo prints it, for example pause (x,y), presses
		// there for one frame and then runs one more frame.
		Match punto=Regex.Match(schermo,bottone+@" \((\d+),(\d+)\)");
		Assert.True(punto.Success,bottone+" not on screen:\n"+schermo);
		esegui("down "+punto.Groups[1]+" "+punto.Groups[2]);
		esegui("wait 1");
	}

	/// <summary>
	/// Escape makes characters such as + and / match literally.
	/// </summary>
	static int conta(string testo,string parte) => Regex.Matches(testo,Regex.Escape(parte)).Count;

	[Fact]
	public void StartsTheLevelFromItsTables()
	{
		avvia(2);
		Assert.Contains("text \"7\"",schermo);
		Assert.Contains("text \"0 / 3\"",schermo);
		Assert.Contains("text \"TO NEXT LEVEL 3/7\"",schermo);
		Assert.Contains("text \"LEVEL 3\"",schermo);
		Assert.Equal(8,gioco.palla.transform.position.x);
		Assert.Same(gioco.palla.GetComponent<SphereCollider>(),gioco.palla.net.sphereColliders[0].first);
		esegui("wait 100");
		Assert.DoesNotContain("text \"LEVEL 3\"",schermo);
		// Camera at the spot, zoomed by its distance and the 16:9 screen: 11.05 - 3 * (16/9 - 4/3).
		Assert.Equal(0.45f,Camera.main.transform.position.x,0.05f);
		Assert.Equal(9.72f,Camera.main.orthographicSize,0.05f);
	}

	[Fact]
	public void AimsOnlyInTheLowerHalfWithTheMenuClosed()
	{
		avvia(0);
		// y 600 lies in the upper part of the 720-pixel screen, so this press must draw no dots.
		esegui("down 300 600");
		Assert.Contains("aim dots: 0",schermo);
		mira(-4.6f,7.8f);
		GameObject[] punti=GameObject.scene.Where(o=>o.name=="aimDot" && o.transform.position.x<100).ToArray();
		Assert.True(punti.Length>10);
		Assert.Equal(0.15f,punti.First().GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0.15f,punti.Last().GetComponent<SpriteRenderer>().color.a);
		tocca("pause");
		mira(-4.6f,7.8f);
		Assert.Contains("aim dots: 0",schermo);
	}

	[Fact]
	public void TheBallLeavesTheHandAtAQuarterOfTheShot()
	{
		avvia(0);
		mira(-4.6f,7.8f);
		esegui("up");
		// Together with the frame run by up this makes 25 frames, half a second, and the ball is
		// still held; three frames later it has left and the count has dropped from 5 to 4.
		esegui("wait 24");
		Assert.Contains("ball in hand",schermo);
		Assert.Contains("text \"5\"",schermo);
		esegui("wait 3");
		Assert.Contains("ball in flight",schermo);
		Assert.Contains("text \"4\"",schermo);
		// Either sound 10 or sound 11 is accepted, at volume 0.20.
		Assert.Matches("sounds: 1[01] volume 0.20 pitch 1.00",schermo);
		Assert.Contains("events: throw",schermo);
	}

	[Fact]
	public void TheBallComesBackFromTheFloorOrAtRest()
	{
		avvia(1);
		int fotogrammi_dopo_il_pavimento(float vx,float vy)
		{
			mira(vx,vy);
			esegui("up");
			// The result counts screens, one per frame, from the first appearance of sound 0 until
			// the ball is back in hand.
			finche("sounds: 0");
			return conta(finche("ball in hand"),"scene gioco");
		}
		// Short, it slides along the floor and comes back after 35 frames below the floor line.
		Assert.InRange(fotogrammi_dopo_il_pavimento(-1.5f,4),34,37);
		Assert.Equal(8,gioco.palla.transform.position.x);
		// Down the pole, it stops on the floor and comes back once it sleeps.
		Assert.InRange(fotogrammi_dopo_il_pavimento(-10,4.5f),1,10);
		Assert.Contains("text \"5\"",schermo);
	}

	[Fact]
	public void AGoalScoresOnceThroughTrigger1ThenTrigger2()
	{
		avvia(1);
		mira(-6.4f,8);
		string tiro=esegui("up")+finche("goal");
		// Leaving trigger2 once more in the same throw does not score again.
		gioco.palla.gameObject.SendMessage("OnTriggerExit",GameObject.scene.Find(o=>o.name=="trigger2").GetComponent<BoxCollider>());
		tiro+=finche("ball in hand");
		// The throw event must be reported before the goal event.
		Assert.True(tiro.IndexOf("events: throw")<tiro.IndexOf("events: goal"));
		Assert.Equal(1,conta(tiro,"goal"));
		Assert.Contains("text \"+ 1\"",tiro);
		Assert.Contains("sounds: 9 volume 1.00",tiro);
		Assert.Equal(1,PlayerPrefs.GetInt("best_score"));
		Assert.Contains("text \"1 / 3\"",schermo);
		// After 150 frames, 3 seconds, the + 1 text must be gone.
		esegui("wait 150");
		Assert.DoesNotContain("+ 1",schermo);
	}

	[Fact]
	public void AThrowFailsIntoTrigger2FromTheSideOrSinkingInThePlayZone()
	{
		avvia(1);
		string tiro=tira(-12,5.2f);
		// Sound 1 must come in the same screen as the fail event.
		Assert.Matches(@"sounds: 1 volume [^\n]*\nevents: fail",tiro);
		Assert.Equal(1,conta(tiro,"fail"));
		Assert.DoesNotContain("goal",tiro);
		tiro=tira(-3,4);
		Assert.Equal(1,conta(tiro,"fail"));
		Assert.Contains("text \"0 / 3\"",schermo);
	}

	[Fact]
	public void ContactSoundsFollowTheSpeed()
	{
		avvia(0);
		mira(-4.5f,7);
		esegui("up");
		// Takes the volume and pitch of the first sound 3 that is heard.
		Match ring=Regex.Match(finche("sounds: 3"),@"sounds: 3 volume ([\d.]+) pitch ([\d.]+)");
		Assert.True(ring.Success);
		// volume 0.125 * speed, pitch 1.15 - speed / 50
		Assert.Equal(1.15-0.16*double.Parse(ring.Groups[1].Value),double.Parse(ring.Groups[2].Value),2);
		Assert.False(gioco.palla.clear);
		Assert.Contains("sounds: 0 volume",finche("ball in hand"));
	}

	[Fact]
	public void ThePauseMenuResumesResetsAndGoesHome()
	{
		avvia(0);
		tira(-1,5);
		tocca("pause");
		Assert.Matches("buttons: home .* play .* reset ",schermo);
		tocca("play");
		Assert.Matches("buttons: pause ",schermo);
		tocca("pause");
		tocca("reset");
		Assert.Contains("text \"5\"",schermo);
		tocca("pause");
		tocca("home");
		// tocca has already run two frames; after 21 more the run has not ended, and the next
		// frame reaches the menu.
		esegui("wait 21");
		Assert.False(gioco.finito);
		esegui("wait 1");
		Assert.Contains("scene menu",schermo);
	}

	[Fact]
	public void OutOfBallsATrailerGivesTwoBallsAndBlocksThrows()
	{
		// Level 14 is saved as 13, and three weak throws at (0, 0.5) are expected to use up its
		// balls.
		avvia(13);
		for(int i=0;i<3;i++){tira(0,0.5f);}
		esegui("wait 1");
		Assert.Contains("text \"WATCH A TRAILER TO GET 2 ADDITIONAL BALLS\"",schermo);
		Assert.Matches("buttons: home .* reset .* pubblicita ",schermo);
		Assert.DoesNotContain("play",schermo);
		// While the offer is shown, a throw produces no throw event.
		Assert.DoesNotContain("throw",tira(0,0.5f));
		tocca("pubblicita");
		// The ad stub reports every trailer as watched to the end, which makes Pubblicita grant
		// the reward.
		Assert.Contains("trailer played to the end",console.ToString());
		esegui("wait 1");
		Assert.Contains("text \"2\"",schermo);
		Assert.Contains("buttons: pause",schermo);
		// Just after the reward one throw still produces no throw event, and the next one does.
		Assert.DoesNotContain("throw",tira(0,0.5f));
		Assert.Contains("throw",tira(0,0.5f));
		tira(0,0.5f);
		esegui("wait 1");
		Assert.Contains("buttons: home",schermo);
		Assert.DoesNotContain("pubblicita",schermo);
	}

	[Fact]
	public void ALevelCompleteUnlocksTheNextAndReloads()
	{
		avvia(0);
		string tiro=tira(-4.6f,7.8f);
		Assert.Contains("sounds: 13",tiro);
		finche("text \"LEVEL 2\"");
		Assert.Equal(1,PlayerPrefs.GetInt("sblocco1"));
		// Level 2 is saved as 1 and unlocked through sblocco1.
		Assert.Equal(1,PlayerPrefs.GetInt("livello"));
		Assert.Equal(0,PlayerPrefs.GetInt("pubblicita"));
		Assert.Contains("interstitial played",console.ToString());
		Assert.Contains("text \"TO NEXT LEVEL 3/7\"",schermo);
	}

	[Fact]
	public void LevelsPastTheExplicitTablesHaveTargetsAndTheLastStays()
	{
		avvia(39);
		// Level 40 is saved as 39 and lies past the explicit tables; it still has a target, 22 out
		// of 23.
		Assert.Contains("text \"TO NEXT LEVEL 22/23\"",schermo);
		for(int i=0;i<22;i++){tira(-14.5f,9);}
		finche("text \"LEVEL 40\"");
		// After the 22 goals the level reloads as 40 instead of moving on.
		Assert.Equal(39,PlayerPrefs.GetInt("livello"));
		Assert.Contains("text \"0 / 22\"",schermo);
	}

	[Fact]
	public void TrainingScoresByDistanceAndHeight()
	{
		// Saved before avvia, which changes only livello and training, so the best score survives
		// into the game.
		PlayerPrefs.SetInt("best_score",7);
		avvia(0,1);
		Assert.Contains("text \"20\"",schermo);
		Assert.Contains("text \"BEST SCORE 7\"",schermo);
		Assert.DoesNotContain("LEVEL",schermo);
		Assert.Equal(3,gioco.palla.transform.position.x);
		mira(-3.1f,7.6f);
		esegui("up");
		float altezza=0;
		for(int i=0;i<200 && !schermo.Contains("goal");i++)
		{
			esegui("wait 1");
			altezza=Math.Max(altezza,gioco.palla.transform.position.y);
		}
		// The expected score is the distance 3 plus the highest y reached, cut to an integer; a
		// peak of 7.4 gives 10.
		Assert.Contains("text \""+(int)(3+altezza)+"\"",esegui("wait 1"));
		Assert.DoesNotContain("sounds: 13",finche("ball in hand"));
		Assert.Equal(4,gioco.palla.transform.position.x);
	}
}
