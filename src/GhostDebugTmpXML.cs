using UnityEngine;

public partial class GhostDebugTmpXML
{
}
