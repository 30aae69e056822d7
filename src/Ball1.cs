/*
 * Runs one basketball shooting level: the player drags below the ball to aim, releases to start a
 * jump-shot animation, and the ball is launched partway through that animation. Per-level shot
 * counts, required baskets and shooting positions come from tables filled in Awake and indexed by
 * the saved level number. Update runs every frame: it handles aiming and launch, moves the camera
 * and redraws the camera-parented HUD quads and texts through click_3d, then checks for level
 * completion. Trigger callbacks decide goal or failure from the order in which trigger1 and
 * trigger2 are crossed, and raise the static events.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ball1 : MonoBehaviour
{
	public delegate void ThrowAction();
	public static event ThrowAction OnThrow;
	
	/// <summary>
	/// Raised once per basket with the distance and height captured in OnEnable, plus the floored,
	/// clear and special flags as they stand at that moment.
	/// </summary>
	public delegate void GoalAction(float distance, float maxHeight, bool floored, bool clear, bool special);
	public static event GoalAction OnGoal;
	
	public delegate void FailAction();
	public static event FailAction OnFail;

	public bool thrown;
	public bool floored;
	public bool passed1;
	public bool passed2;
	public bool failed;
	public bool goaled;
	public bool special;
	public bool clear;

	/// <summary>
	/// Shot phase: 0 aiming with the ball in hand, 1 shot animation playing, 2 ball released and
	/// under physics.
	/// </summary>
	private float delayTimer = 0;
	private float distance = 0;
	public float maxHeight = 0;
	private GameObject ring;
	private Rigidbody thisRigidbody;

	/// <summary>
	/// Aiming dots drawn by UpdateTrajectory; all 50 are instantiated in Awake.
	/// </summary>
	GameObject[] palle = new GameObject[50];
	public GameObject ball;
	
	public float umo_x;
	public float umo_y;
	Vector3 forceVector;

	/// <summary>
	/// Frame countdown started at 90 by controllo_fine_livello; while it is not negative the pause
	/// panel is suppressed.
	/// </summary>
	int fine_livello;
	int lancio;
	int tempo_floor;
	Vector3 pos;
	
	public GameObject fede;
	public GameObject mano;
	int fede_anim;
	
	float posizione_x_ball;
	
	public GameObject palla_uomo;
	public GameObject cam;
	
	int max_numero;
	
	float cam_x;
	float cam_y;
	
	/// <summary>
	/// Orthographic size, smoothed each frame in Update; HUD positions and scales are multiples of
	/// it so they track the zoom.
	/// </summary>
	float cam_zoom;
	
	float risoluzione_x;
	float risoluzione_y;
	
	float rapporto_risoluzione;
	
	/// <summary>
	/// Aspect ratio relative to 4:3, as a ratio and as a difference; set by controllo_risoluzione.
	/// </summary>
	float spostamento_sx;
	float spostamento_sx2;
	
	/// <summary>
	/// 0 while playing, 1 while the pause or out-of-balls panel is shown.
	/// </summary>
	int fase_menu;
	
	GameObject[] effetto_source = new GameObject[30];
	int[] effetto_source_caricato = new int[30];
	
	GameObject[] gui_3d = new GameObject[15];
	float[] gui_3d_x = new float[15];
	float[] gui_3d_y = new float[15];
	float[] gui_3d_z = new float[15];
	float[] gui_3d_dx = new float[15];
	
	GameObject[] testo_3d = new GameObject[10];
	
	/// <summary>
	/// Frames until the menu scene loads; Update loads it when this counts down to 1.
	/// </summary>
	int tempoload;
	
	public Cloth net;
	ClothSphereColliderPair[] colPair;
	
	int palloni_rimasti;
	
	int[] tiri_livello = new int[40];
	int[] tiri_esatti_livello = new int[40];
	float[] pos_tiro = new float[40];
	
	int best_score;
	int score;
	
	int punti_tiro;
	
	GameObject[] oggetto_fase = new GameObject[10];
	
	int quanti_tiri_possibili;
	
	float massima_altezza;
	
	/// <summary>
	/// Set to 15 on a goal and decreased by 5 per second, so the score popup lasts about three
	/// seconds.
	/// </summary>
	float attiva_visione;
	
	int numero_livello;
	
	float tempo_scritta_livello;
	
	float tempo_scritta_livello_fade;
	
	int training;
	
	int premuto_pubblicita;
	
	public int premuto_pubblicita_chart;
	
	public int entrato_chart_video;
	
	/// <summary>
	/// Frames during which a new throw is blocked; set to 25 after bonus balls are granted.
	/// </summary>
	int attesa_lancio;
	
	int fatto_visione_video;
	
	void Awake () 
	{
		// carica settaggio training
		training= PlayerPrefs.GetInt("training");
		// carica tiri del livello
		numero_livello=PlayerPrefs.GetInt("livello");
		// tiri per livello
		for(int i=0;i<40;i++)
		{
			// For levels beyond the explicit entries below, the shot count is 4 plus half the
			// index, truncated (index 30 gives 19, needing 18), and the position depends on the
			// currently loaded level number.
			pos_tiro[i]=5.0f+(numero_livello * 0.45f);
			tiri_livello[i]=(int)(4.0f+(i*0.5f));
			tiri_esatti_livello[i]=tiri_livello[i]-1;
		}
		tiri_livello[0]=5;
		tiri_esatti_livello[0]=1;
		pos_tiro[0]=5.0f;
		tiri_livello[1]=7;
		tiri_esatti_livello[1]=3;
		pos_tiro[1]=8.0f;
		tiri_livello[2]=7;
		tiri_esatti_livello[2]=3;
		pos_tiro[2]=8.0f;
		tiri_livello[3]=5;
		tiri_esatti_livello[3]=3;
		pos_tiro[3]=5.0f;
		tiri_livello[4]=5;
		tiri_esatti_livello[4]=3;
		pos_tiro[4]=8.0f;
		tiri_livello[5]=6;
		tiri_esatti_livello[5]=2;
		pos_tiro[5]=11.0f;
		tiri_livello[6]=4;
		tiri_esatti_livello[6]=3;
		pos_tiro[6]=5.0f;
		tiri_livello[7]=4;
		tiri_esatti_livello[7]=3;
		pos_tiro[7]=8.0f;
		tiri_livello[8]=6;
		tiri_esatti_livello[8]=1;
		pos_tiro[8]=14.0f;
		tiri_livello[9]=10;
		tiri_esatti_livello[9]=3;
		pos_tiro[9]=14.0f;
		tiri_livello[10]=9;
		tiri_esatti_livello[10]=6;
		pos_tiro[10]=8.0f;
		tiri_livello[11]=9;
		tiri_esatti_livello[11]=6;
		pos_tiro[11]=11.0f;
		tiri_livello[12]=6;
		tiri_esatti_livello[12]=4;
		pos_tiro[12]=8.0f;
		tiri_livello[13]=3;
		tiri_esatti_livello[13]=2;
		pos_tiro[13]=11.0f;
		tiri_livello[14]=6;
		tiri_esatti_livello[14]=4;
		pos_tiro[14]=5.0f;
		tiri_livello[15]=10;
		tiri_esatti_livello[15]=8;
		pos_tiro[15]=8.0f;
		tiri_livello[16]=9;
		tiri_esatti_livello[16]=5;
		pos_tiro[16]=13.0f;
		tiri_livello[17]=10;
		tiri_esatti_livello[17]=8;
		pos_tiro[17]=9.0f;
		tiri_livello[18]=5;
		tiri_esatti_livello[18]=4;
		pos_tiro[18]=11.0f;
		tiri_livello[19]=11;
		tiri_esatti_livello[19]=7;
		pos_tiro[19]=14.0f;
		tiri_livello[20]=9;
		tiri_esatti_livello[20]=8;
		pos_tiro[20]=5.0f;
		tiri_livello[21]=10;
		tiri_esatti_livello[21]=9;
		pos_tiro[21]=10.0f;
		tiri_livello[22]=10;
		tiri_esatti_livello[22]=10;
		pos_tiro[22]=8.0f;
		tiri_livello[23]=10;
		tiri_esatti_livello[23]=10;
		pos_tiro[23]=11.0f;

		// Training ignores the level table and always allows 20 shots.
		quanti_tiri_possibili=tiri_livello[numero_livello];
		if(training==1){quanti_tiri_possibili=20;}
		palloni_rimasti=quanti_tiri_possibili;

		ring = GameObject.FindWithTag("ring");
		thisRigidbody = GetComponent<Rigidbody>();
		colPair = new ClothSphereColliderPair[5];
		
		func_anim_idle();
		
		ResetBall();
		
		max_numero=50;
		
		for(int i=0;i<max_numero;i++){
			// Dots start at the prefab's default spot; UpdateTrajectory repositions them every
			// frame.
			palle[i]=Instantiate (Resources.Load("BSK/Prefabs/aimDot")) as GameObject;	
		}
	
		for(int i=0;i<=6;i++){
			gui_3d[i]=Instantiate (Resources.Load("Basket/Quad"+i)) as GameObject;	
			gui_3d[i].transform.parent=cam.transform;
			// x = 100 parks a quad outside the view; click_3d moves the visible ones back each
			// frame.
			gui_3d[i].transform.localPosition=new Vector3(100,0,0);
			gui_3d[i].transform.localEulerAngles=new Vector3(0,0,0);
		}
		// These names are what the raycast in click_3d compares against to detect button presses.
		gui_3d[0].name="pause";
		gui_3d[1].name="home";
		gui_3d[2].name="play";
		gui_3d[3].name="reset";
		gui_3d[4].name="palla";
		gui_3d[5].name="bordo";
		gui_3d[6].name="pubblicita";
		
		addBallCollider2Net(ball.GetComponent<SphereCollider>());
		
		cam_x=4;
		
		for(int i=0;i<=5;i++){
			testo_3d[i]=Instantiate (Resources.Load("Basket/testo")) as GameObject;
			testo_3d[i].name="testo_3d"+i;
			testo_3d[i].GetComponent<Renderer>().sharedMaterial.renderQueue=5000;
			testo_3d[i].GetComponent<TextMesh>().color=new Color(0,0,0,1);
			// Texts 3 (score popup) and 4 (level label) stay in world space instead of following
			// the camera.
			if(i!=3 && i!=4)
			{
				testo_3d[i].transform.parent=cam.transform;
			}
			testo_3d[i].transform.localEulerAngles=new Vector3(0,0,0);	
		}
		testo_3d[1].GetComponent<TextMesh>().color=new Color(1,1,1,1);
		testo_3d[4].transform.localEulerAngles=new Vector3(0,180,0);
	
		
		// The default passed is the field's current value, which is still 0 here.
		best_score=PlayerPrefs.GetInt("best_score",best_score);
		
		tempo_scritta_livello_fade=1;
		
		oggetto_fase[0]=Instantiate (Resources.Load("Basket/Models/oggetto_fase0")) as GameObject;	
		oggetto_fase[0].transform.parent=cam.transform;
		oggetto_fase[0].transform.localEulerAngles=new Vector3(0,0,0);
		oggetto_fase[0].transform.localScale=new Vector3(5,5,5);

		int  dove_sono=PlayerPrefs.GetInt("pubblicita");
		// Value 10 is written by controllo_fine_livello just before reloading the scene, so this
		// branch runs only right after a completed level.
		if(dove_sono==10)
		{
			PlayerPrefs.SetInt("pubblicita" ,0 );
			premuto_pubblicita_chart=2;
		}
	}
	
	/// <summary>
	/// Loads the audio prefab for an effect number once and keeps it under the camera; num must be
	/// below 30.
	/// </summary>
	public void carica_effetto(int num)
	{
		if(effetto_source_caricato[num]==0)
		{
			effetto_source_caricato[num]=1;	
			effetto_source[num]=Instantiate (Resources.Load("audio/"+num)) as GameObject;
			effetto_source[num].transform.parent=cam.transform;
			effetto_source[num].transform.localPosition=new Vector3(0,0,0);
		}
	}
	
	
	public void controllo_risoluzione(){
		risoluzione_x=Screen.width;	
		risoluzione_y=Screen.height;
		
		// For a 16:9 screen the ratio is 1.778, giving spostamento_sx 1.333 and spostamento_sx2
		// 0.444; on 4:3 they are 1 and 0.
		float temp_rapporto=risoluzione_x/risoluzione_y;
		spostamento_sx=temp_rapporto/(1.3333334f);
		spostamento_sx2=temp_rapporto-(1.3333334f);
	}
		
	/// <summary>
	/// Per-frame HUD pass: parks every quad and text off-view, then places only those the current
	/// phase needs, and finally handles taps on them.
	/// </summary>
	void click_3d(){
		
		for(int i=0;i<=6;i++){
			gui_3d[i].transform.localPosition=new Vector3(100,0f,0f);
		}
		for(int i=0;i<=5;i++){
			testo_3d[i].transform.localPosition=new Vector3(100,0f,0f);
		}
		oggetto_fase[0].transform.localPosition=new Vector3(100,0,0);
		
		// Counts frames since the scene started; the label grows by 0.00001 scale per frame.
		tempo_scritta_livello=tempo_scritta_livello+1;
		float temp_grandezze=((0.005f)+(tempo_scritta_livello*0.00001f));
		
		testo_3d[4].transform.position=new Vector3(0,4.46f,1.2f);
		testo_3d[4].GetComponent<TextMesh>().text="LEVEL "+(numero_livello+1);
		testo_3d[4].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
		
		temp_grandezze=(0.0025f);
		testo_3d[5].GetComponent<TextMesh>().text="WATCH A TRAILER\nTO GET 2 ADDITIONAL BALLS";
		testo_3d[5].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);

		testo_3d[3].GetComponent<TextMesh>().color=new Color(1,1,1,1);		
		
		// After 100 frames the level label fades by 0.04 per frame, reaching zero 25 frames later.
		if(tempo_scritta_livello>100)
		{
			tempo_scritta_livello_fade=tempo_scritta_livello_fade-0.04f;
			if(tempo_scritta_livello_fade<0){tempo_scritta_livello_fade=0;}
		}
		
		if(training==1)
		{
			tempo_scritta_livello_fade=0;
		}
		
		testo_3d[4].GetComponent<TextMesh>().color=new Color(0,0,0,tempo_scritta_livello_fade);
		
		attiva_visione=attiva_visione-5*Time.deltaTime;
		
		if(fase_menu==0 || palloni_rimasti==0){
			// With no balls left the pause button is not repositioned, so it stays parked
			// off-view.
			if(palloni_rimasti>0)
			{
				gui_3d[0].transform.localPosition=new Vector3(cam_zoom * 1.25f+spostamento_sx2*6.28f,cam_zoom * 0.91f,1);
			}
			temp_grandezze=cam_zoom * 0.15f;
			gui_3d[0].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
	
			gui_3d[4].transform.localPosition=new Vector3(cam_zoom * -1.25f-spostamento_sx2*6.28f,cam_zoom * 0.91f,1);
			temp_grandezze=cam_zoom * 0.12f;
			gui_3d[4].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
			
			gui_3d[5].transform.localPosition=new Vector3(0,cam_zoom * 0.91f,1);
			temp_grandezze=cam_zoom * 0.15f;
			gui_3d[5].transform.localScale=new Vector3(temp_grandezze*4f,temp_grandezze,temp_grandezze);
	
			testo_3d[0].transform.localPosition=new Vector3(cam_zoom * -1.1f-spostamento_sx2*6.28f,cam_zoom * 0.90f,1.05f);
			testo_3d[1].transform.localPosition=new Vector3(0,cam_zoom * 0.9f,1.05f);
			testo_3d[2].transform.localPosition=new Vector3(0,cam_zoom * 0.79f,1.05f);
			
			if(attiva_visione>0){
				// The popup rises 0.04 units per unit of attiva_visione spent; its alpha starts
				// above 1 and drops to 0 as the timer ends.
				testo_3d[3].transform.localPosition=new Vector3(-2.2f,6.9f+((15-attiva_visione)*0.04f)  ,0.05f);
				testo_3d[3].GetComponent<TextMesh>().color=new Color(0,0,0,attiva_visione*0.1f);
			}
			
			testo_3d[0].GetComponent<TextMesh>().text=""+palloni_rimasti+"";
			testo_3d[1].GetComponent<TextMesh>().text=""+score+" / "+tiri_esatti_livello[numero_livello];
			testo_3d[3].GetComponent<TextMesh>().text="+ 1";
			testo_3d[2].GetComponent<TextMesh>().text="TO NEXT LEVEL "+tiri_esatti_livello[numero_livello]+"/"+tiri_livello[numero_livello];
			if(training==1)
			{
				testo_3d[1].GetComponent<TextMesh>().text=""+score+"";
				testo_3d[2].GetComponent<TextMesh>().text="BEST SCORE "+best_score;
				testo_3d[3].GetComponent<TextMesh>().text="+ "+score;
			}
			
			temp_grandezze=cam_zoom * 0.00025f;
			testo_3d[0].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
			testo_3d[1].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
			
			temp_grandezze=cam_zoom * 0.0002f;
			testo_3d[2].transform.localScale=new Vector3(temp_grandezze,temp_grandezze,temp_grandezze);
			
			temp_grandezze=cam_zoom * 0.00045f;
			testo_3d[3].transform.localScale=new Vector3(-temp_grandezze,(temp_grandezze),temp_grandezze);
		}
		
		
		// Panel is held back during the level-complete countdown.
		if(fase_menu==1 && fine_livello<0){
			oggetto_fase[0].transform.localPosition=new Vector3(0,cam_zoom * 0.75f,1.05f);
			oggetto_fase[0].transform.localScale=new Vector3(20,4f,4f);
			
			float tempx=0.65f;
			float tempy=0.75f;
			// Out of balls and the trailer offer not yet used: the panel becomes taller, shows the
			// offer text and the pubblicita button, and the buttons sit closer.
			if(palloni_rimasti==0 && fatto_visione_video==0)
			{
				tempx=0.35f;
				tempy=0.4f;
				oggetto_fase[0].transform.localPosition=new Vector3(0,cam_zoom * 0.05f,1.05f);
				oggetto_fase[0].transform.localScale=new Vector3(20,9.640f,4f);
				
				testo_3d[5].transform.localPosition=new Vector3(0,0,1.2f);
				gui_3d[6].transform.localPosition=new Vector3(0,-2.7f,1f);
			}
			if(palloni_rimasti==0 && fatto_visione_video==1)
			{
				tempx=0.35f;
				tempy=0.4f;
				oggetto_fase[0].transform.localPosition=new Vector3(0,cam_zoom * 0.4f,1.05f);
				oggetto_fase[0].transform.localScale=new Vector3(20,3.640f,4f);
			}
			
			float temp_scale=cam_zoom * 0.35f;
			for(int i=1;i<=3;i++)
			{
				// Buttons 1 to 3 (home, play, reset) sit at -tempx, 0 and +tempx times the zoom.
				gui_3d[i].transform.localPosition=new Vector3(cam_zoom * (-tempx + ((i-1)*tempx)),cam_zoom * tempy,1);
				gui_3d[i].transform.localScale=new Vector3(temp_scale,temp_scale,temp_scale);	
			}
			gui_3d[6].transform.localScale=new Vector3(temp_scale*2.5f,temp_scale*1.25f,temp_scale);
			if(palloni_rimasti==0){
				// Resuming is not offered once all balls are used.
				gui_3d[2].transform.localPosition=new Vector3(100,cam_zoom * 0.50f,1);
			}
		}
		
		// GetMouseButton is true on every frame the button is held, so these actions can repeat
		// while the finger stays on a button.
		if(Input.GetMouseButton(0))
		{
	    	Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;
			if ( Physics.Raycast( ray, out hit, 1000))
			{
				if(hit.collider.name=="pause")
				{suona_effetto(1,1f,1);fase_menu=1;}
				
				if(hit.collider.name=="play")	
				{suona_effetto(1,1f,1);fase_menu=0;}
				
				if(hit.collider.name=="home")	
				{suona_effetto(1,1f,1);tempoload=25;}
				
				if(hit.collider.name=="pubblicita")	
				{suona_effetto(1,1f,1);premuto_pubblicita_chart=1;fatto_visione_video=1;}
				
				// Restarts the level in place: full shot count, zero score, ball back to the
				// start.
				if(hit.collider.name=="reset")
				{
					suona_effetto(1,1f,1);
					fase_menu=0;
					quanti_tiri_possibili=tiri_livello[numero_livello];
					if(training==1){quanti_tiri_possibili=20;}
					palloni_rimasti=quanti_tiri_possibili;
					forceVector=new Vector3(0,0,0);					
					score=0;
					ResetBall();
				}
			}
		}
		// 10 is not set anywhere in this class; when it appears the player gets 2 more balls, and
		// attesa_lancio keeps the same press from firing a throw.
		if(entrato_chart_video==10)
		{
			entrato_chart_video=0;
			quanti_tiri_possibili=2;
			palloni_rimasti=quanti_tiri_possibili;
			fase_menu=0;					
			forceVector=new Vector3(0,0,0);	
			attesa_lancio=25;
			ResetBall();
		}
	}
	
	void OnGUI() {
		
		
	}

		
	void Update () 
	{
		controllo_risoluzione();
		
		float mouse_y=Input.mousePosition.y;
		
		// Keeps falling while idle; only values below 0 allow aiming and release.
		attesa_lancio=attesa_lancio-1;
		// lancio utente
		if(Input.GetMouseButton(0) && lancio==0 && mouse_y < risoluzione_y*0.5f && fase_menu==0 && attesa_lancio<0){
			forceVector = new Vector3(0,0,0);
		    Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float ax=mousepos.x-transform.position.x;
			float ay=mousepos.y-transform.position.y;
			// Force points away from the finger: a finger 2 units left and 1 below the ball gives
			// a force of (5, 2.5).
			forceVector = new Vector3(ax,ay,0)* -2.5f;
			// Resets the under-floor grace counter for the coming shot.
			tempo_floor=35;
		}		
		// aggiorna posizione palla	
		GetComponent<Renderer>().enabled=false;
		palla_uomo.GetComponent<Renderer>().enabled=false;
		// Before release the ball held by the player model is drawn; afterwards the physics ball
		// is drawn.
		if(lancio<2){
			palla_uomo.GetComponent<Renderer>().enabled=true;
		}else{
			GetComponent<Renderer>().enabled=true;
		}
				
	    Vector3 startPos = transform.position;
	    // Highest point reached in flight, used for training points in SetGoaled.
	    if(massima_altezza<startPos.y){massima_altezza=startPos.y;}
	    UpdateTrajectory(startPos, forceVector);
				
		// lancio palla effettuato - animazione di tiro		
		if(Input.GetMouseButtonUp(0) && lancio==0 && mouse_y < risoluzione_y*0.5f && fase_menu==0  && palloni_rimasti>0 && attesa_lancio<0)
		{
			lancio=1;
			func_anim_shot();
		}
		// ritorno iniziale
		if(thisRigidbody.IsSleeping() && lancio==2){
			ResetBall();
		}
		
		// la palla va sotto il campo
		if(transform.position.y < 0.45f)
		{
			// The ball must stay below 0.45 for more than 35 frames in a row before it is reset.
			tempo_floor=tempo_floor-1;
			if(tempo_floor<0)
			{
				ResetBall();
			}
		}
		
		float tempo_anim_tiro=fede.GetComponent<Animation>()["jumpShot"].normalizedTime;
		// The ball leaves the hand a quarter of the way into the jump-shot animation, so the throw
		// matches the arm movement.
		if(lancio==1 && tempo_anim_tiro>0.25){
			lancio=2;
			SetThrown();
			// Truncating a value between 0.01 and 1.99 gives 0 or 1, so effect 10 or 11 is played.
			int quale_suono=(int)Random.Range(0.01f,1.99f);
			suona_effetto(10+quale_suono,0.2f,1);
			palloni_rimasti=palloni_rimasti-1;
			// VelocityChange applies forceVector directly as velocity, ignoring mass, matching the
			// preview in UpdateTrajectory.
			thisRigidbody.AddForce(forceVector, ForceMode.VelocityChange);
    		thisRigidbody.AddTorque(0f, 0f, -30f);
			thisRigidbody.constraints = RigidbodyConstraints.None;
			thisRigidbody.useGravity = true;
			forceVector=new Vector3(0,0,0);
			pos=new Vector3(0,0,0);
		}
		if(lancio==2 && tempo_anim_tiro>0.95){
			func_anim_idle();
		}
		
		fede.transform.position=new Vector3(posizione_x_ball+0.63f,-3.26f,0);
		
		// The camera follows the shooting spot: at x = 5 it aims for x = -1.05 and zoom 9.55 on a
		// 4:3 screen; wider screens zoom in by 3 per unit of spostamento_sx2.
		float temp_cam_x=(-7.1f+posizione_x_ball)*0.5f;

		float mult_x=Mathf.Abs(-13.1f-(posizione_x_ball+1));
		
		float temp_cam_zoom=(mult_x)*0.5f+(spostamento_sx2*-3);
		
		// Lerp factors are applied per frame, so the smoothing speed depends on frame rate.
		cam_zoom=Mathf.Lerp(cam_zoom, temp_cam_zoom,0.05f);
		
		cam.GetComponent<Camera>().orthographicSize=cam_zoom;

		cam_x = Mathf.Lerp(cam_x, temp_cam_x,0.07f);		
		cam_y= Mathf.Lerp(cam_y, 3.51f+((posizione_x_ball-2)*0.27f)+(spostamento_sx2*-2.5f) ,0.1f);		
		cam.transform.position=new Vector3(cam_x,cam_y,20);	
		
		click_3d();
		
		tempoload=tempoload-1;
		if(tempoload==1) {Application.LoadLevel("menu");}
		
		// Running out of balls only opens the panel once the last shot has finished and the ball
		// has been reset.
		if(palloni_rimasti <= 0 && lancio==0) {    palloni_rimasti=0; fase_menu=1; }
		
		fine_livello=fine_livello-1;
		// controllo fine livello
		if(training==0){
		controllo_fine_livello();}
	}
	
	/// <summary>
	/// Starts a 90-frame countdown the first time the score reaches the level's required baskets.
	/// </summary>
	void controllo_fine_livello()
	{
		// hai raggiunto il punteggio minimo - bravo
		if(score>=tiri_esatti_livello[numero_livello] && fine_livello <0)
		{
			fine_livello=90;
			suona_effetto(13,1f,1);
		}
		// At the end of the countdown the next level is unlocked and selected; the last level (39)
		// stays selected. The scene reloads, and "pubblicita" = 10 is picked up by Awake.
		if(fine_livello==1)
		{
			PlayerPrefs.SetInt("sblocco"+(numero_livello+1) ,  1);
			if(numero_livello<39){PlayerPrefs.SetInt("livello" ,  (numero_livello+1));}
			PlayerPrefs.SetInt("pubblicita" ,10 );
			Application.LoadLevel("gioco");
		}
	}
	
	/// <summary>
	/// Records the start distance to the ring and the start height that OnGoal reports; ring is set
	/// in Awake, which runs before this.
	/// </summary>
	void OnEnable ()
	{
		distance = (transform.position - ring.transform.position).magnitude;
		maxHeight = transform.position.y;
	}
	
	/// <summary>
	/// Clears all per-shot flags, puts the ball at the level's shooting spot with gravity off so it
	/// hangs until the throw, and returns the player model to the aiming pose.
	/// </summary>
	public void ResetBall ()
	{
		thrown = floored = passed1 = passed2 = failed = goaled = special = false;
		delayTimer = 0;
		
		posizione_x_ball=pos_tiro[numero_livello];
		// Training moves the spot back one unit per shot used: 20 balls left gives x = 3, 1 left
		// gives x = 22.
		if(training==1){posizione_x_ball=23-palloni_rimasti;}
		
		transform.position=new Vector3(posizione_x_ball,4.43f,0f);
		
		thisRigidbody.useGravity = false;
		thisRigidbody.isKinematic = false;
		thisRigidbody.AddTorque(0f, 0f, 0f);
		thisRigidbody.velocity = new Vector3(0, 0, 0);
		thisRigidbody.AddRelativeTorque(0f, 0f, 0f);
		
		lancio=0;
		
		clear=true;
		
		func_anim_idle_shot();
		
		massima_altezza=0;
	}
	
	
	public void SetThrown ()
	{
		thrown = true;
		
		if(OnThrow!=null) OnThrow();
	}
	
	/// <summary>
	/// Counts a basket at most once per throw, and never after the throw has failed.
	/// </summary>
	public void SetGoaled ()
	{
		if(!goaled && !failed){
			goaled = true;
			punti_tiro=1;
			
			if(training==1){
				// Training scores distance plus peak height, truncated: x = 3 and peak 7.2 give 10
				// points.
				punti_tiro=(int)(posizione_x_ball+massima_altezza);
			}
			score=score+punti_tiro;
			
			if(OnGoal!=null) OnGoal(distance, maxHeight, floored, clear, special);
			
			attiva_visione=15;
			
			
			if(best_score<score)
			{
				best_score=score;
				suona_effetto(9,1f,1);
				PlayerPrefs.SetInt("best_score" ,best_score );
			}

		}
	}
	
	
	/// <summary>
	/// OnFail is raised only on the first failure of a throw; later calls just keep the flag set.
	/// </summary>
	void SetFailed ()
	{
		if(!failed && OnFail!=null) OnFail();
		failed = true;
	}
	
	void OnTriggerStay (Collider other)
	{
		if(other.gameObject.name == "PlayZone")
		{
			float velocity = Mathf.Abs(thisRigidbody.velocity.y);
			if(!thrown || goaled){ return; }
			// A thrown ball that has sunk 2 units below the ring, is moving slowly vertically and
			// never reached trigger2 counts as a miss.
			if(transform.position.y < ring.transform.position.y - 2 && velocity < 3 && !passed2)
				SetFailed(); 
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if(other.gameObject.name == "trigger2")
		{
			thisRigidbody.drag = 0f;
			// A basket needs trigger1, then trigger2, then leaving trigger2.
			if(passed1) SetGoaled();
		}
	}
		
	void OnTriggerEnter (Collider other)
	{
		switch(other.gameObject.name)
		{
			case "trigger1":
				// If trigger2 was already crossed the ball is coming from below, so trigger1 is
				// not marked.
				if(!passed2) passed1 = true;
				break;
			case "trigger2":
				suona_effetto(1,1f,0);
				passed2 = true;
				// Drag of half the current speed slows the ball as it passes through the net;
				// reaching trigger2 without trigger1 is a miss.
				if(passed1) thisRigidbody.drag = thisRigidbody.velocity.magnitude / 2;
				else SetFailed();
				break;
		}
	}
	
	/// <summary>
	/// Puts the ball's collider into the first empty of the 5 pairs and assigns the array to the
	/// net cloth so the net reacts to the ball.
	/// </summary>
	private void addBallCollider2Net (SphereCollider collider)
	{
		for(int i=0; i<5; i++)
		{
			if(colPair[i].first == null)
			{
				colPair[i].first = collider;
				net.sphereColliders = colPair;
				return;
			}
		}
	}
	
	// collisione tra la palla e gli oggetti del campo
	void OnCollisionEnter (Collision other)
	{
		switch(other.gameObject.tag)
		{
			case "ring":
				// Touching the ring means the basket is no longer clean; clear is reset in
				// ResetBall.
				clear = false; suona_effetto(3,1f,0); break;
			case "floor":
				suona_effetto(0,1f,0); break;
			case "board":
				suona_effetto(6,1f,0); break;
			case "pole":
				suona_effetto(2,1f,0); break;
			case "net":
				suona_effetto(1,1f,0); break;
		}
	}
	
	/// <summary>
	/// Draws the predicted flight as dots spaced 0.05 s apart, using the same force the throw will
	/// apply and Physics2D gravity.
	/// </summary>
	void UpdateTrajectory (Vector3 startPos, Vector3 forceVector)
   	{
	    // Compute the norm of the 2D velocity vector, which corresponds to the speed of the projectile.
	    float speed = Mathf.Sqrt (forceVector.x * forceVector.x + forceVector.y * forceVector.y);
	    // calculate the angle at which the projectile is thrown by finding the inverse tangent of the initial velocity vector.
	    float angle = 180 / Mathf.PI * Mathf.Atan2(forceVector.y, forceVector.x);
		
	    // the initial time is 0.
	    float time = 0;
	   
		// Once the shot starts (lancio 1 or 2), or with no horizontal force or with the menu open,
		// the dots are shifted 200 units away and out of view.
		int spostamento_palle= 200*lancio;
		if(Mathf.Abs(forceVector.x)<0.02 || fase_menu==1){spostamento_palle=200;}
		
		for(int i=0; i<max_numero; i++){
			palle[i].transform.position =new Vector3(200,0,0);
		}

		
			// More dots for farther shots: x = 5 gives 17, capped at 50; drawing starts at index
			// 3, so 14 are used.
			int palle_quante=(int)((posizione_x_ball * 1.10f)+12);
			if(palle_quante>max_numero){palle_quante=max_numero;}
		// operation for trajectory starting at position 3
				time=time+0.05f;
	    for(int i=3; i< (palle_quante); i++)
	    {
			float posx=(speed * time * Mathf.Cos(angle*Mathf.Deg2Rad));
			float posy=(speed * time * Mathf.Sin(angle*Mathf.Deg2Rad) - Physics2D.gravity.magnitude * time*time/2.0f);

			Vector3 newpos = new Vector3(startPos.x+posx+spostamento_palle,startPos.y+posy,0);
			
			// The arc stops at the first dot left of this limit; setting i to 1000 ends the loop.
			if(newpos.x>posizione_x_ball*0.15f-1){
			
			float mulalpha=1;
			 // The first and last four dots fade in and out; near the end the end values override
			 // the start ones.
			 if(i==3){mulalpha=0.15f;}
			 if(i==4){mulalpha=0.35f;}
			 if(i==5){mulalpha=0.55f;}
			 if(i==6){mulalpha=0.75f;}
			 if(i==palle_quante-1){mulalpha=0.15f;}
			 if(i==palle_quante-2){mulalpha=0.35f;}
			 if(i==palle_quante-3){mulalpha=0.55f;}
			 if(i==palle_quante-4){mulalpha=0.75f;}
			
			palle[i].transform.position =newpos;	
			palle[i].GetComponent<SpriteRenderer>().color=new Color(1f,1f,1f,mulalpha);	
						
			time += 0.05f;
			}else{
			i=1000;}
	    }
	}
	
	/// <summary>
	/// Plays an effect, loading it on first use; tipo 0 scales volume and pitch by ball speed,
	/// clamped to 15.
	/// </summary>
	public void suona_effetto(int num,float aumento_volume,int tipo)
	{
		float spinvalue=1.15f;

		float volVal = Mathf.Clamp(thisRigidbody.velocity.magnitude, 0, 15);
		carica_effetto(num);
		effetto_source[num].GetComponent<AudioSource>().Play();	
		effetto_source[num].GetComponent<AudioSource>().volume=aumento_volume;
		if(tipo==0){
			// At speed 8 the volume is 1.0 times aumento_volume; the pitch falls from 1.15 to 0.85
			// as speed goes from 0 to 15.
			effetto_source[num].GetComponent<AudioSource>().volume=0.125f*aumento_volume*volVal;
			effetto_source[num].GetComponent<AudioSource>().pitch = spinvalue- (volVal/50);
		}
	}

	/// <summary>
	/// Each animation helper records its state in fede_anim (3, 1, 2) so repeated calls do not
	/// restart the crossfade.
	/// </summary>
	void func_anim_idle_shot()
	{
		if(fede_anim!=3)
		{
			fede_anim=3;
			fede.GetComponent<Animation>().CrossFade("jumpShot_idle",0.5f);
			fede.GetComponent<Animation>().wrapMode=WrapMode.Loop;
			// Speed 0.01 holds the shot pose almost still while aiming.
			fede.GetComponent<Animation>()["jumpShot_idle"].speed=0.01f;
		}
	}
	
	void func_anim_idle()
	{
		if(fede_anim!=1)
		{
			fede_anim=1;
			fede.GetComponent<Animation>().CrossFade("Idle",0.5f);
			fede.GetComponent<Animation>().wrapMode=WrapMode.Loop;
			fede.GetComponent<Animation>()["Idle"].speed=0.4f;
		}
	}
	void func_anim_shot()
	{
		if(fede_anim!=2)
		{
			fede_anim=2;
			fede.GetComponent<Animation>().CrossFade("jumpShot",0.1f);
			fede.GetComponent<Animation>().wrapMode=WrapMode.Loop;
			// Update reads this clip's normalizedTime for release at 0.25 and the return to idle
			// at 0.95.
			fede.GetComponent<Animation>()["jumpShot"].speed=0.5f;
		}
	}
}
