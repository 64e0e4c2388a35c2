using UnityEngine;

public class ClientStats : MonoBehaviour 
{

	public GUIText fps_text;
	public GUIText mem_text;
	public GUIText ver_text;
	public float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private string result = null;
	
	// Use this for initialization
	void Start () 
	{
		timeleft = updateInterval;     
		ver_text.text = "Ver: 1";
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Sums the per-frame FPS, scaled by timeScale. The shown value is the average of these
		// rates over the interval.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0 )
		{
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			fps_text.text = format;

			// Red below 10 FPS, yellow below 30, green otherwise.
			if(fps < 10)
				fps_text.material.color = Color.red;
			else if(fps < 30)
				fps_text.material.color = Color.yellow;
			else
				fps_text.material.color = Color.green;

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
		
		// Integer division gives whole kilobytes, then the factor 1/1024 gives megabytes. For
		// example, 52428800 bytes gives 51200 KB, which is 50 MB.
		mem_text.text = "Mem: " + ((float)(Profiler.usedHeapSize/1024)*0.0009765625f).ToString()+ "MB";
	}
}
