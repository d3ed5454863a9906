/*
 * Moves a reused enemy toward game.persScr whenever EnemyUpdate is called, turning its body by
 * interpolated angle and tilting the child sprite to show drift. ReloadEnemy must run first, since
 * it sets game and upc, which the steering, picture and sound methods read. ReloadSounds sets
 * soundsOn, which PauseSounds and StopSounds depend on. When the lifetime runs out the enemy stops
 * and hides; once death is set it only counts waitAfterDeath and stops its sounds.
 */
using UnityEngine;

public class EnemyControll : MonoBehaviour {
	public float enemyBaseSpeed;
	public float enemyRotationSpeed;
	[Range (0f, 1f)]
	public float enemyDriftRange;
	public float enemyDriftAngleSpeed;
	public int enemyType;
	private Vector2 curMoveVector;
	private Vector2 targetMoveVector = new Vector2(0f, -1f);
	private Vector2 persPosition;
	private Vector2 positionDelta;
	private float vectorCoef;
	public GameObject enemyPic;
	private GameControll game;
	private bool enemyCanMove = true;
	private float tan;
	private float angle;
	private float targetAngle;
	private float deltaAngle;
	private float targetPicAngle;
	public bool death = false;
	public int onFonNum;
	public GameObject sign;
	private int curPic = 0;
	private int tarPic = 0;
	private float enemyLiveTime;
	public float waitAfterDeath=0;
	private bool[] sndPause = new bool[3];
	private bool soundsOn = false;
	private UnitPicsCont upc;
	
	
	public void ReloadEnemy( GameControll g, Vector2 pos, float speed, float rotat, float dRange, float dASpeed, float liveTime ){
		// Only the first call stores the game; later calls ignore g.
		if(game == null){
			game = g;
		}	
		transform.position = pos;							
		// Needs game and the new position set first, so the start heading faces the player.
		CalculateTargtVector();
				
		upc = GetComponent<UnitPicsCont>();
		upc.enemyLeftColor = game.enemyLeftColor;
		upc.enemyRightColor = game.enemyRightColor;
		upc.ChangeEnemyColors();		
		
		transform.eulerAngles = new Vector3(0f, 0f, targetAngle);
		enemyPic = transform.GetChild(0).gameObject;
		enemyPic.transform.eulerAngles = new Vector3(0f, 0f, transform.eulerAngles.z);
		enemyPic.GetComponent<SpriteRenderer>().enabled = true;
		targetPicAngle = 0;
		death = false;
		waitAfterDeath = 0;
		enemyLiveTime = liveTime;
		enemyCanMove = true;
		// Must follow the enemyPic assignment, since StartEffects enables that renderer.
		StartEffects(true);
		enemyDriftRange = dRange;
		enemyDriftAngleSpeed = dASpeed;
		enemyBaseSpeed = speed;
		enemyRotationSpeed = rotat;
		gameObject.SetActive(true);		
	}
	
	public void PauseSounds(bool st) {		
		if(st && soundsOn){
			upc.sounds[0].Pause();	
			sndPause[0]=true;
			// Only the drift sound is checked, as tilt starts and stops it; resuming replays only
			// sources marked here.
			if(upc.sounds[1].isPlaying){
				upc.sounds[1].Pause();	
				sndPause[1]=true;
			}
			upc.sounds[2].Pause();	
			sndPause[2]=true;
		}else if(soundsOn && GD.sndOn==1){
			if(sndPause[0]){
				upc.sounds[0].Play();
				sndPause[0]=false;
			}
			if(sndPause[1]){
				upc.sounds[1].Play();
				sndPause[1]=false;
			}
			if(sndPause[2]){
				upc.sounds[2].Play();
				sndPause[2]=false;
			}
		}					
	}
	
	public void ReloadSounds(AudioClip s1, float v1, AudioClip s2, float v2, AudioClip s3, float v3 ) {				
		upc.sounds[0].clip = s1;	
		upc.sounds[0].volume = v1;	
		upc.sounds[0].Play();			
		upc.sounds[1].clip = s2;	
		upc.sounds[1].volume = v2;	
		// The drift sound starts stopped; EnemyUpdate plays it while the sprite is tilted.
		upc.sounds[1].Stop();		
		upc.sounds[2].clip = s3;	
		upc.sounds[2].volume = v3;	
		upc.sounds[2].Play();		
		sndPause[0]=false;
		sndPause[1]=false;
		sndPause[2]=false;		
		soundsOn = true;
		// Starting paused lets a later PauseSounds(false) restore the sources that were playing.
		if(GD.sndOn == 0)PauseSounds(true);
	}
	
	private void StopSounds() {					
		upc.sounds[0].Stop();		
		upc.sounds[1].Stop();		
		upc.sounds[2].Stop();		
		soundsOn = false;
	}
	
	public void EnemyUpdate(){		
		if(!death){		
			if(enemyCanMove){
				CalculateTargtVector();			
				// LerpAngle turns along the shorter way around the circle.
				transform.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle( transform.eulerAngles.z, targetAngle, enemyRotationSpeed*Time.deltaTime ));				
			
				// Heading from the z angle: 0° points along +y and 90° gives (-1, 0).
				curMoveVector = new Vector2(-Mathf.Sin( 0.017453292f * transform.eulerAngles.z ), Mathf.Cos( 0.017453292f * transform.eulerAngles.z));
			
				transform.position = new Vector2(transform.position.x+curMoveVector.x*enemyBaseSpeed*Time.deltaTime, transform.position.y+curMoveVector.y*enemyBaseSpeed*Time.deltaTime);			
				
				// Wraps the difference into -180..180, e.g. z 350 and target 10 give 340, then
				// -20.
				deltaAngle = transform.eulerAngles.z-targetAngle;
				if(deltaAngle < -180f || deltaAngle > 180f){
					if(deltaAngle < -180f){	
						deltaAngle+=360;
					}else{
						deltaAngle-=360;
					}				
				}
				// E.g. deltaAngle -40 with drift range 0.5 gives a tilt of 20, which selects
				// picture 1.
				targetPicAngle = -deltaAngle*enemyDriftRange;
				enemyPic.transform.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle( enemyPic.transform.eulerAngles.z, transform.eulerAngles.z+targetPicAngle, enemyDriftAngleSpeed*Time.fixedDeltaTime ));													
						
				if(targetPicAngle >= 15f){
					tarPic = 1;				
				}else if(targetPicAngle <= -15f){
					tarPic = 2;					
				}else{
					tarPic = 0;	
				}
			}
			// Picture and drift sound change only when the chosen picture differs from the current
			// one.
			if(curPic!=tarPic){
				curPic = tarPic;				
				enemyPic.GetComponent<SpriteRenderer>().sprite = upc.unitPics[curPic];				
				
				if(tarPic!=0 &&soundsOn && !upc.sounds[1].isPlaying && GD.sndOn == 1){
					upc.sounds[1].Play();							
				}else if(tarPic==0 && soundsOn && upc.sounds[1].isPlaying){					
					upc.sounds[1].Stop();							
				}									
			}
			
			// A lifetime of 0 or less never counts down, so that enemy never expires.
			if(enemyLiveTime > 0){
				enemyLiveTime -= Time.deltaTime;			
				if(enemyLiveTime <= 0 && enemyCanMove){
					enemyCanMove = false;
					tarPic = 0;
					StartEffects(false);				
				}
			}
		}else{
			waitAfterDeath += Time.deltaTime;
			if(soundsOn)StopSounds();							
		}				
	
	}
	
	public void StartEffects(bool b){
		if(b){
			// Child 0 is enemyPic; clearing its trail drops the streak from the enemy's previous
			// position.
			transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().Play();	
			transform.GetChild(0).GetChild(0).GetComponent<TrailRenderer>().Clear();	
			enemyPic.GetComponent<SpriteRenderer>().enabled = true;
		}else{
			transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().Stop();	
			enemyPic.GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	private void CalculateTargtVector(){
		persPosition = new Vector2(game.persScr.transform.position.x, game.persScr.transform.position.y);				
		positionDelta = new Vector2((persPosition.x - transform.position.x), (persPosition.y - transform.position.y));
		// Scales so |x| + |y| equals 1; only the ratio y/x matters for the angle below.
		vectorCoef = 1f/(Mathf.Abs(positionDelta.x) + Mathf.Abs(positionDelta.y));
		// While the shield is up, the old vector is kept, so the enemy holds its last heading.
		if(!game.persScr.useShield)targetMoveVector = new Vector2((positionDelta.x)*vectorCoef, (positionDelta.y)*vectorCoef);
		if(targetMoveVector.x!=0f){
			// E.g. (0.5, 0.5): tan 1, angle 45, target 315; (-0.5, 0.5): angle -45, target 45.
			tan = targetMoveVector.y/targetMoveVector.x;		
			angle = 57.29578f*Mathf.Atan(tan); 
			if(targetMoveVector.x > 0f){
				targetAngle = angle+270f;					
			}else{
				targetAngle = angle+90f;
			}
		}else{
			// Straight up maps to 360, the same heading as 0; straight down maps to 180.
			if(targetMoveVector.y >= 0f){
				targetAngle = 360f;	
			}else{
				targetAngle = 180f;	
			}
		}
	}	
	
}
