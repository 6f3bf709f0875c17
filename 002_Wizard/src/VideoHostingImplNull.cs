using UnityEngine;

/// <summary>
/// VideoHostingクラスのサポートしているホスティングサイトがない場合の実装
/// </summary>
public class VideoHostingImplNull : VideoHostingImplBase
{
}
