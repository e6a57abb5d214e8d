/// 圧縮カテゴリ.
internal enum category_Compress
{
	/// <summary>
	/// Values are implicit: noCompress is 0 and zlibCompress is 1, so a default value means
	/// uncompressed.
	/// </summary>
	noCompress,					/// 非圧縮.
	zlibCompress,				/// zlib圧縮.
}
