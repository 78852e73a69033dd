/*
 * Describes one packed file: its path, id, start offset, size and bytes.
 */
using UnityEngine;

public class OneFileInfor
{
	public string m_Path = string.Empty;
	public int m_id;
	public int m_StartPos; //这个文件在所有数据中的开始位置
	public int m_Size;
	public int m_PathLength; //这个文件的路径长度
	public byte[] m_data;
}
