/*
 * Empty base for the e-book components here; it derives from ManagedBehaviour and adds nothing.
 */
using UnityEngine;

public class EBookObject : ManagedBehaviour 
{	
    public EBookObject()
	{
		
	}
}
