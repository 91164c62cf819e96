/*
 * Empty class implementing the event-system marker interface, with no members.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SelleNix.UI;
using ULocalization;

public class IGameStart : IEventSystemHandler
{
    
}
