/*
 * Tells the Manager to call NextTree whenever an object tagged "tree" enters this trigger.
 */
using UnityEngine;

public class TreeSpawn : MonoBehaviour {
    Manager man;
    void Initialize () {
        man = GameObject.Find("Main Camera").GetComponent<Manager>();
    }
	void Start () {
        Initialize();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "tree")
        {
            man.NextTree();
        }
    }
}
