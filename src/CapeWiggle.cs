using UnityEngine;

public class CapeWiggle: MonoBehaviour
{
    public float snappiness = 10;

    public Rigidbody2D playerRB;
    float startRot;

    // Start is called before the first frame update
    void Start()
    {
        startRot = playerRB.transform.eulerAngles.z;
    }

    // Update is called once per frame
    void Update()
    {
        float playerRot = playerRB.transform.eulerAngles.z;
        
        startRot = Mathf.LerpAngle(startRot, playerRot, Time.deltaTime * snappiness);


        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, -(startRot) -90); 
        
    }

   
}
