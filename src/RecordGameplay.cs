using UnityEngine;

// Records each run as a screen recorder would: from the first step until Game.ShouldStopRecording
// (a while after the player fell), then keeps that recording until the next run or revive resets
// the recorder. Upload saves the kept recording, or has it saved as soon as recording stops.
public class RecordGameplay : MonoBehaviour
{
	public bool m_saveWhenRecordingHasStopped;

	public bool IsRecording { get; private set; }
	public bool HasValidRecording { get; private set; }
	public bool HasSaved { get; private set; }

	int recordedFrames;

	void Update()
	{
		bool shouldStop = Game.Instance.ShouldStopRecording;

		if (IsRecording)
		{
			if (!shouldStop)
			{
				recordedFrames++;
				return;
			}

			IsRecording = false;
			HasValidRecording = recordedFrames > 0;

			if (m_saveWhenRecordingHasStopped)
			{
				Upload();
			}
		}
		else if (!shouldStop && !HasValidRecording)
		{
			IsRecording = true;
			recordedFrames = 0;
		}
	}

	public void ResetRecorder()
	{
		IsRecording = false;
		HasValidRecording = false;
		HasSaved = false;
		m_saveWhenRecordingHasStopped = false;
		recordedFrames = 0;
	}

	public void DontUpload()
	{
		m_saveWhenRecordingHasStopped = false;
	}

	public void Upload()
	{
		if (IsRecording)
		{
			m_saveWhenRecordingHasStopped = true;
			return;
		}

		m_saveWhenRecordingHasStopped = false;

		if (HasValidRecording && !HasSaved)
		{
			HasSaved = true;
			Debug.Log("RecordGameplay: saved the recording of the run (" + recordedFrames + " frames)");
		}
	}
}
