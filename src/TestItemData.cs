/// <summary>
/// デバッグ用にプレイヤーに持たせるアイテムの設定（インスペクターで並べる）
/// </summary>
[System.Serializable]
public sealed class TestItemData
{
}
