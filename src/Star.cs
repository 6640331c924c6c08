/*
 * Moves a star sprite down until OnSlomThis plays a random clip and switches it to steering toward
 * EndPos. In that mode, touching a "Zvezd" collider plays clip2 on the camera controller, adds to
 * its Stars count and destroys the star. While still falling, touching "Gran" destroys it. The
 * "StartBoostStar" and "NumRek" prefs pick both the sprite and the amount added.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public SpriteRenderer RenderSprite;
    public Sprite[] sprites;
    public int Number;
    public int Mode;
    public float Speed;
    public float speedRotate;
    public Vector2 EndPos;
    public AudioSource _AudioSource;
    public AudioClip[] Clips;
    public AudioClip clip2;
    public CameraController _CameraController;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("StartBoostStar") == 0)
        {
            RenderSprite.sprite = sprites[0];
        }
        if (PlayerPrefs.GetInt("StartBoostStar") == 1)
        {
            // NumRek is used as an index, so it must be below sprites.Length.
            RenderSprite.sprite = sprites[PlayerPrefs.GetInt("NumRek")];
        }
        _AudioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Mode == 0)
        {
            transform.position += Vector3.down * Speed * Time.deltaTime;
        }
        if (Mode==1)
        {
            Vector3 vectorToTarget = new Vector3(EndPos.x, EndPos.y, 0) - transform.position;
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            // Slerp by deltaTime times speedRotate turns the star gradually, so it curves toward
            // EndPos while the next step moves it along its facing at 5 units per second.
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * speedRotate);

            transform.position += transform.right * 5 * Time.deltaTime;
        }
    }
    public void OnSlomThis()
    {
        if (Mode == 0)
        {
            _AudioSource.clip = Clips[Random.Range(0, Clips.Length)];
            _AudioSource.Play();
            // Leaving mode 0 makes later calls do nothing, so the sound plays once.
            Mode = 1;
        }
    }
    private void OnTriggerEnter2D(Collider2D other2D)
    {
        if (other2D.gameObject.tag == "Zvezd"&& Mode == 1)
        {
            _CameraController._AudioSource2.clip = clip2;
            _CameraController._AudioSource2.Play();           
            if (PlayerPrefs.GetInt("StartBoostStar") == 0)
            {
                _CameraController.Stars++;
            }
            if (PlayerPrefs.GetInt("StartBoostStar") == 1)
            {
                // For example, NumRek 2 adds 3 stars.
                _CameraController.Stars += PlayerPrefs.GetInt("NumRek")+1;
            }
            Destroy(gameObject);
        }
        if (other2D.gameObject.tag == "Gran" && Mode == 0)
        {
            Destroy(gameObject);
        }
    }
}
