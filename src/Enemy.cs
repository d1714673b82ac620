/*
 * Provides shared enemy behaviour: health, a red hit flash, burning in daylight, item drops at
 * night and saving state to a per-enemy JSON file. Subclasses call Start and Update from their own
 * versions. Update fades the hit tint back to the first color, applies daylight damage and saves
 * when the shared save count advances, while every Damage call also saves at once.
 */
using UnityEngine;

public class Enemy : MonoBehaviour, PeriodicSaver
{
    [SerializeField]
    protected float health = 10;
    private Renderer renderer;
    private Color initColor;
    public bool DayDeath = true;

    private float burnClock = 0;

    private string dataPath;

    //Generic Enemy Stuff
    [SerializeField]
    private string[] drops;
    /// <summary>
    /// Static, so every enemy aims at the same object; CanSeeTarget returns false while it is null.
    /// </summary>
    public static GameObject target;

    public int saveCount {get; set;}
    
    // Start is called before the first frame update
    protected void Start()
    {
        renderer = GetComponentInChildren<Renderer>();
        initColor = renderer.material.color;
        dataPath = Application.persistentDataPath + "/enemies";
        System.IO.Directory.CreateDirectory(dataPath);
        // Each enemy takes the next number from a static counter, so file names depend on spawn
        // and load order within a session, and saves there at once.
        dataPath = dataPath + "/enemy_" + EnemySpawner.enemyNumber + ".enemyData";
        EnemySpawner.enemyNumber++;
        Save();
    }

    // Update is called once per frame
    protected void Update()
    {
        if(health <= 0){
            Die();
        }

        // The color steps toward the first color at 3 per second along the RGBA difference and
        // snaps once within 0.1, which keeps it from overshooting back and forth.
        if(((Vector4)(initColor - renderer.material.color)).magnitude < 0.1){
            renderer.material.color = initColor;
        }else {
            renderer.material.color = renderer.material.color + (Color)((Vector4)(initColor - renderer.material.color)).normalized * 3 * Time.deltaTime;
        }
        

        if(!Overlord.IsNight()){
            burnClock += Time.deltaTime;
            // With DayDeath set, an enemy takes 1 damage per 2 seconds of daylight; burnClock is
            // not reset at night, so time from the previous day carries over.
            if(DayDeath && burnClock > 2){
                Damage(1);
                burnClock = 0;
            }
        }
        ((PeriodicSaver)this).TrySave();
    }

    public void Damage(float damage){
        health -= damage;
        renderer.material.color = Color.red;
        Save();
    }
    public void PlayerDamage(float damage){
        ScoreManager.AddScore((int)damage);
        Damage(damage);
    }

    public void Die(){
        // Drops only happen at night, so an enemy that burns up in daylight leaves nothing; each
        // drop is raised by its index so they stack instead of overlapping.
        if(Overlord.IsNight()){
            for(int i = 0; i < drops.Length; i++){
                Overlord.Drop(drops[i], transform.position + new Vector3(Random.Range(-0.1f, 0.1f), i, Random.Range(-0.1f, 0.1f)));
            }
        }
        Destroy(gameObject);
    }

    public void Save(){
        EnemyData data = new EnemyData();
        data.health = health;
        data.position = transform.position;
        data.type = gameObject.name;

        string json = JsonUtility.ToJson(data);

        System.IO.File.WriteAllText(dataPath, json);
    }

    public void InitializeHealth(float start){
        this.health = start;
    }

    public bool CanSeeTarget(Transform eyeballs){
        if(target != null){
            RaycastHit info;
            // The target is seen only when the first collider hit along the ray from the eyes is
            // the target itself, so anything in between blocks sight.
            if(Physics.Raycast(eyeballs.position, target.transform.position - eyeballs.position, out info)){
                if(info.transform.gameObject == target){
                    return true;
                }
            }
        }
        return false;
    }
}
