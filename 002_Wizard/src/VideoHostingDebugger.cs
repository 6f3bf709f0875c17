using UnityEngine;
using Tellalin;

/// <summary>
/// VideoHostingクラス全ての実装のデバッグクラス
/// </summary>
public class VideoHostingDebugger
{
}
