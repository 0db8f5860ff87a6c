using UnityEngine;

// Records gameplay for the player to upload. There is no screen recorder on this build, so
// nothing is ever recording or recorded; the state the menus read is kept.
public class RecordGameplay : MonoBehaviour
{
	public bool m_saveWhenRecordingHasStopped;

	public bool IsRecording { get; private set; }
	public bool HasValidRecording { get; private set; }
	public bool HasSaved { get; private set; }

	public void ResetRecorder()
	{
		IsRecording = false;
		HasValidRecording = false;
		HasSaved = false;
		m_saveWhenRecordingHasStopped = false;
	}

	public void DontUpload()
	{
		m_saveWhenRecordingHasStopped = false;
	}

	public void Upload()
	{
		Debug.Log("RecordGameplay: no recording to upload");
		HasSaved = true;
	}
}
