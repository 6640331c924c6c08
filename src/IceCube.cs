/*
 * A falling ice block that the player breaks. In Mode 0 it drops straight down at Speed.
 * OnSlomThis is called from elsewhere and switches it to Mode 1, where the ice sprite is hidden,
 * the other sprite shows, and the block steers toward EndPos. Collisions then decide the outcome
 * through the shared CameraController: a broken cube reaching a "Shapka" collider scores, while an
 * unbroken one reaching "Gran" either ends the game or simply disappears, depending on the stored
 * FreeMode.
 */
using UnityEngine;

public class IceCube : MonoBehaviour {

	public SpriteRenderer RenderIce;
	public SpriteRenderer RenderIgrush;
	public Sprite SpriteIce;
	public Sprite SpriteIgrush;
	public int Number;
	public int Mode;
	public GameObject prefabParticlesIce;
	public GameObject ObjectChild;

	public float Speed;
	public float speedRotate;

	public Vector2 EndPos;

	public AudioSource _AudioSource;
	public AudioClip[] Clips;
	public AudioClip clip2;
	public CameraController _CameraController;

	void Start () {
		_AudioSource = GetComponent<AudioSource> ();

	}
		
	
	void Update () {
		if (Mode == 0) {
			RenderIce.sprite = SpriteIce;
			RenderIgrush.sprite = SpriteIgrush;
			transform.position += Vector3.down * Speed * Time.deltaTime;
		}
		// Turns gradually toward EndPos, because each frame Slerp covers only deltaTime times
		// speedRotate of the remaining angle. It moves along its own right axis at 5 units per
		// second, so the path curves as it turns.
		if (Mode == 1) {
			//JustFly 
			Vector3 dif = new Vector3 (EndPos.x, EndPos.y) - transform.position;
			float ang = Mathf.Atan2 (dif.y, dif.x) * Mathf.Rad2Deg;
			Quaternion _Quaternion = Quaternion.AngleAxis (ang, Vector3.forward);
			transform.rotation = Quaternion.Slerp (transform.rotation, _Quaternion, Time.deltaTime * speedRotate);
			transform.position += transform.right * 5 * Time.deltaTime;
		}
	}
	public void OnSlomThis()//Slom THis
	{
		// Only an unbroken cube reacts, so repeated calls play the sound and spawn particles just
		// once.
		if (Mode == 0) {
			_AudioSource.clip = Clips [Random.Range (0, Clips.Length)];
			_AudioSource.Play ();
			Instantiate (prefabParticlesIce, transform.position, Quaternion.identity);
			RenderIgrush.enabled = true;
			RenderIce.enabled = false;
			Mode = 1;
		}
	}
	void OnTriggerEnter2D(Collider2D other2D)
	{
		// RenderIce.enabled doubles as the broken flag, and it turns false only after OnSlomThis.
		if (other2D.gameObject.tag == "Shapka"&&RenderIce.enabled==false) {
			_CameraController._AudioSource2.clip = clip2;
			_CameraController._AudioSource2.Play ();
			_CameraController.Score++;
			_CameraController.Count++;
			Destroy (this.gameObject);
		}
		if (other2D.gameObject.tag == "Gran"&&RenderIce.enabled==true) {
			// FreeMode is written by the menu's OnStartGame; any other value leaves the cube
			// untouched.
			if (PlayerPrefs.GetInt ("FreeMode") == 0) {//GameOver if regim move
				_CameraController.OnGameOver ();
			}
			if (PlayerPrefs.GetInt ("FreeMode") == 1) {//Destroy if Free mode
				Destroy (this.gameObject);
			}
		}
	}
}
