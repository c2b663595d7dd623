/*
 * Describes a den accessory as asset data: a collision box, a flag to force animation, objects
 * attached at named nodes with a local position and rotation, and interactive spots with a radius,
 * a count and a list of allowed actions. Each attachment entry and each social entry also carries
 * an ECustomLogic value.
 */
using UnityEngine;
using System.Collections.Generic;

public class DenAccessoryDataObject : ScriptableObject
{
    //--------------------------------
    // Collision properties
    //--------------------------------
    [Header("Collision")]
    public Vector3 collisionCenter;
    public Vector3 collisionSize;

    //--------------------------------
    // Animation Options
    //--------------------------------
    [Header("Animation")]
    public bool forceAnimate;

    //--------------------------------
    // Attachment information
    //--------------------------------
    [Header("Attachments")]
    public List<AttachmentInfo> attachmentInfo = new List<AttachmentInfo>();

    [System.Serializable]
    public class AttachmentInfo
    {
        public GameObject objectReference;
        public string attachNodeName;
        public Vector3 localPosition;
        public Vector3 localRotation;

        [Header("Custom Logic")]
        public ECustomLogic customLogic;
    }

    //--------------------------------
    // Social Information
    //--------------------------------
    [Header("Interactive")]
    public List<SocialInfo> socialInfo = new List<SocialInfo>();
    
    [System.Serializable]
    public class SocialInfo
    {
        public GameObject objectReference;
        public string attachNodeName;
        public Vector3 localPosition;
        public Vector3 localRotation;
        public float interactiveRadius;
        public int interactiveCount;
        
        /// <summary>
        /// The list starts empty, so a new entry has no actions rather than a null list.
        /// </summary>
        public List<InteractiveActions> interactiveActions = new List<InteractiveActions>();
        
        [System.Serializable]
        public class InteractiveActions
        {
            /// <summary>
            /// Each action is a string ID picked through the RootSelector attribute from
            /// AvatarActionChartData.
            /// </summary>
            [RootSelector( "Interactive Action", "AvatarActionChartData", false, false )]
            public string interactiveAction;
        }
        
        [Header("Custom Logic")]
        public ECustomLogic customLogic;
    }
    
    //--------------------------------
    // Custom Logic
    //--------------------------------
    public enum ECustomLogic
    {
        /// <summary>
        /// NONE is zero, so new attachment and social entries start with no custom logic.
        /// </summary>
        NONE = 0,
        EBOOK,
    }
}
