/*
 * Drives Ball1 outside the engine by building the game scene from boxes and components, wiring
 * them into the Ball1 script and then advancing it frame by frame. Each command given to Esegui
 * sets the input, runs one or more frames through fotogramma and returns the text of schermo. A
 * frame sends Update to every script, steps the physics, records the sounds played and acts on any
 * scene load asked for during it. Sounds and events build up across frames and are emptied each
 * time the screen text is built, so each screen shows only what happened since the previous
 * command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// Fa la parte del motore per Ball1: costruisce la scena "gioco", manda i fotogrammi, prende i comandi
// (down X Y, up, wait N) e mostra cio' che vedrebbe il giocatore.
public class Esempio
{
	/// <summary>
	/// Length of a frame in seconds, used both as Time.deltaTime and as the physics step, so 50
	/// frames make one second of game time.
	/// </summary>
	public const float passo=0.02f;
	/// <summary>
	/// Static because the Ball1 events are static and subscribed once, in the static constructor;
	/// the instance constructor empties it so that a new game does not show events from an earlier
	/// one.
	/// </summary>
	static List<string> eventi=new List<string>();
	public Ball1 palla;
	public bool finito;
	List<string> suoni=new List<string>();
	/// <summary>
	/// Objects with these names are listed as buttons in scene order, not in the order of this
	/// array.
	/// </summary>
	static readonly string[] bottoni={"pause","home","play","reset","pubblicita"};
	
	// Altri script ascoltano gli eventi di Ball1 cosi'.
	static Esempio()
	{
		Ball1.OnThrow+=()=>eventi.Add("throw");
		Ball1.OnGoal+=(distanza,altezza,a_terra,pulito,speciale)=>eventi.Add("goal");
		Ball1.OnFail+=()=>eventi.Add("fail");
	}
	
	public Esempio()
	{
		eventi.Clear();
		carica_gioco();
	}
	
	// Il campo: scatole solide (tag) o trigger (nome) nel piano z=0.
	static GameObject scatola(string nome,string tag,float x,float y,float larghezza,float altezza,bool trigger)
	{
		GameObject oggetto=new GameObject(nome){tag=tag};
		oggetto.transform.position=new Vector3(x,y,0);
		oggetto.transform.localScale=new Vector3(larghezza,altezza,2);
		oggetto.AddComponent<BoxCollider>().isTrigger=trigger;
		return oggetto;
	}
	
	void carica_gioco()
	{
		// A fresh list drops every object of the previous load, including any that Ball1 created,
		// and queued sounds are dropped too.
		GameObject.scene=new List<GameObject>();
		AudioSource.played.Clear();
		scatola("ring","ring",-0.25f,6,0.3f,0.3f,false);
		scatola("ring_retro","ring",-1.75f,6,0.3f,0.3f,false);
		// The two triggers span the gap between the front and back ring boxes at x -0.25 and
		// -1.75, one a little above the ring height of 6 and one below it.
		scatola("trigger1","Untagged",-1,6.35f,1.2f,0.5f,true);
		scatola("trigger2","Untagged",-1,5.5f,1.2f,0.6f,true);
		scatola("PlayZone","Untagged",-1,3,6,8,true);
		scatola("board","board",-2.1f,7,0.4f,3,false);
		scatola("pole","pole",-2.6f,2.75f,0.3f,5.5f,false);
		scatola("floor","floor",0,-0.5f,80,1,false);
		scatola("rete","net",-0.25f,4.85f,0.1f,0.5f,false);
		scatola("rete_retro","net",-1.75f,4.85f,0.1f,0.5f,false);
		// This object has no collider and only carries the Cloth that Ball1 receives.
		GameObject net=new GameObject("net");
		net.transform.position=new Vector3(-1,5,0);
		
		GameObject cam=new GameObject("cam"){tag="MainCamera"};
		cam.AddComponent<Camera>();
		GameObject fede=new GameObject("fede");
		fede.AddComponent<Animation>();
		GameObject palla_uomo=new GameObject("palla_uomo");
		palla_uomo.AddComponent<Renderer>();
		
		GameObject ball=new GameObject("ball");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Renderer>();
		palla=ball.AddComponent<Ball1>();
		palla.ball=ball;
		palla.fede=fede;
		palla.palla_uomo=palla_uomo;
		palla.cam=cam;
		palla.net=net.AddComponent<Cloth>();
		new GameObject("pubblicita_chart").AddComponent<Pubblicita>().palla=palla;
		
		// Every object gets Awake before any object gets OnEnable, because manda walks the whole
		// scene for each message.
		manda("Awake");
		manda("OnEnable");
	}
	
	// Come il motore, manda il messaggio agli script di tutti gli oggetti della scena.
	static void manda(string messaggio)
	{
		// ToList walks a copy, so scripts may add objects during the message; objects added this
		// way are not sent it until the next call.
		foreach(GameObject oggetto in GameObject.scene.ToList()){oggetto.SendMessage(messaggio);}
	}
	
	public void fotogramma()
	{
		// Set before Update on every frame, so scripts and schermo always see a 1280 by 720
		// screen.
		Screen.width=1280;
		Screen.height=720;
		Time.deltaTime=passo;
		Time.time=Time.time+passo;
		manda("Update");
		// Physics runs after Update, so a velocity that a script sets in this frame already moves
		// the ball in the same frame.
		Physics.Simulate(passo);
		foreach(AudioSource s in AudioSource.played)
		{
			suoni.Add(s.name+" volume "+numero(s.volume)+" pitch "+numero(s.pitch));
		}
		AudioSource.played.Clear();
		// The load waits until the frame has ended, so the rest of the frame still runs on the old
		// scene; gioco rebuilds the scene and sends Awake and OnEnable again.
		if(Application.requestedLevel=="gioco"){carica_gioco();}
		// The menu scene is not built here; finito stops both Esegui and Main.
		if(Application.requestedLevel=="menu"){finito=true;}
		Application.requestedLevel=null;
	}
	
	public string Esegui(string riga)
	{
		string[] parole=riga.Split(' ',StringSplitOptions.RemoveEmptyEntries);
		// quanti stays 1 for down and up, so those commands run one frame; wait N runs N frames,
		// and an N of zero or less runs none.
		int x=0,y=0,quanti=1;
		if(parole.Length==3 && parole[0]=="down" && int.TryParse(parole[1],out x) && int.TryParse(parole[2],out y))
		{
			Input.mousePosition=new Vector3(x,y,0);
			// The button counts as held only in the first frame, because the loop clears it after
			// each frame; up is likewise seen for one frame.
			Input.mouseButton=true;
		}
		else if(parole.Length==1 && parole[0]=="up"){Input.mouseButtonUp=true;}
		else if(!(parole.Length==2 && parole[0]=="wait" && int.TryParse(parole[1],out quanti)))
		{
			return "unknown command: "+riga+" (commands: down X Y, up, wait N)";
		}
		// The loop also stops when a frame asks for the menu, so wait 100 may run fewer frames.
		for(int i=0;i<quanti && !finito;i++)
		{
			fotogramma();
			Input.mouseButton=false;
			Input.mouseButtonUp=false;
		}
		return schermo();
	}
	
	static string numero(float valore)
	{
		// Invariant culture keeps a dot as the separator whatever the locale, so 0.2 is shown as
		// 0.20.
		return valore.ToString("0.00",CultureInfo.InvariantCulture);
	}
	
	// Lo schermo: testi, bottoni, palla, puntini di mira, suoni ed eventi dall'ultimo comando.
	public string schermo()
	{
		if(finito){return "scene menu: the menu is not part of this example; the run ends";}
		Camera cam=Camera.main;
		StringBuilder testo=new StringBuilder("scene gioco\n");
		// Gives the pixel position of a world point through the main camera, or null off screen;
		// that null is what hides off-screen texts, buttons and dots.
		string punto(Vector3 posizione)
		{
			Vector3 p=cam.WorldToScreenPoint(posizione);
			return (p.x>=0 && p.x<=Screen.width && p.y>=0 && p.y<=Screen.height) ? "("+(int)p.x+","+(int)p.y+")" : null;
		}
		foreach(GameObject oggetto in GameObject.scene)
		{
			TextMesh scritta=oggetto.GetComponent<TextMesh>();
			// A text is shown only when it is non-empty, not fully transparent and on screen, and
			// its line breaks become spaces so that it stays on one output line.
			if(scritta!=null && scritta.text!="" && scritta.color.a>0 && punto(oggetto.transform.position)!=null)
			{
				testo.Append("text \""+scritta.text.Replace("\n"," ")+"\" at "+punto(oggetto.transform.position)+"\n");
			}
		}
		testo.Append("buttons:");
		foreach(GameObject oggetto in GameObject.scene.Where(o=>bottoni.Contains(o.name) && punto(o.transform.position)!=null))
		{
			testo.Append(" "+oggetto.name+" "+punto(oggetto.transform.position));
		}
		// The ball counts as in hand while the palla_uomo renderer is enabled, whatever the ball
		// object itself is doing.
		testo.Append("\nball "+(palla.palla_uomo.GetComponent<Renderer>().enabled ? "in hand" : "in flight")+" at "+(punto(palla.transform.position) ?? "(off screen)"));
		testo.Append("\naim dots: "+GameObject.scene.Count(o=>o.name=="aimDot" && punto(o.transform.position)!=null));
		testo.Append("\nsounds: "+string.Join(", ",suoni)+"\nevents: "+string.Join(", ",eventi));
		suoni.Clear();
		eventi.Clear();
		return testo.ToString();
	}
	
	// Argomenti: il numero del livello (LEVEL n) e/o "training"; senza argomenti restano quelli salvati.
	public static void Main(string[] args)
	{
		// Any argument at all rewrites training: it becomes 1 only if one argument is exactly
		// training, and 0 otherwise.
		if(args.Length>0){PlayerPrefs.SetInt("training",args.Contains("training") ? 1 : 0);}
		foreach(string a in args)
		{
			// A number n is saved as n minus 1, so 3 is saved as 2; when several numbers are
			// given, the last one wins.
			if(int.TryParse(a,out int livello)){PlayerPrefs.SetInt("livello",livello-1);}
		}
		Esempio gioco=new Esempio();
		// One frame runs first, so the starting screen is printed before any command is read.
		Console.WriteLine(gioco.Esegui("wait 1"));
		string riga;
		while(!gioco.finito && (riga=Console.ReadLine())!=null)
		{
			Console.WriteLine(gioco.Esegui(riga));
		}
	}
}
