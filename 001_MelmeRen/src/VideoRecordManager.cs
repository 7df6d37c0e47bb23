using UnityEngine;

public class VideoRecordManager  {
    #region Constants

    /// <summary>
    /// Recording length cap in minutes, passed to Everyplay once.
    /// </summary>
    const int max_record_min = 20;

    #endregion

    #region Singleton methods

    static VideoRecordManager s_instance = null;

    /// <summary>
    /// Everyplay options are set only here, on first access to Instance, so go through Instance
    /// before recording.
    /// </summary>
    VideoRecordManager()
    {
        Everyplay.SetDisableSingleCoreDevices(true);
        Everyplay.SetMaxRecordingMinutesLength( max_record_min );
    }

    public static VideoRecordManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new VideoRecordManager();
            }
            return s_instance;
        }
    }

    #endregion

    //! 녹화중인지 얻어옵니다.
    //! @return 녹화 유무
    public bool IsRecording
    {
        get
        {
            return Everyplay.IsRecording();
        }
    }
    
    //! 녹화 일시중지 유무를 얻어옵니다.
    //! @return 녹화 일시중지 유무
    public bool IsPause
    {
        get
        {
            return Everyplay.IsPaused();
        }
    }
    
    //! 녹화를 지원하는지 유무를 얻어옵니다.
    //! @return 녹화 지원 유무
    public bool IsSupported
    {
        get
        {
            // Both checks must pass. Every control method except SetMetadata returns without
            // acting when either fails.
            return Everyplay.IsSupported() && Everyplay.IsRecordingSupported();
        }
    }

    //! 녹화를 시작합니다.
    public void StartRecord()
    {
        if (IsSupported == false)
            return;

        Everyplay.StartRecording();
    }

    //! 녹화를 종료합니다.
    public void StopRecord()
    {
        if (IsSupported == false)
            return;

        Everyplay.StopRecording();
    }

    //! 녹화를 일시중지합니다.
    public void PauseRecord()
    {
        // Does nothing when already paused, so repeated calls are harmless.
        if (IsSupported == false || IsPause == true)
            return;

        Everyplay.PauseRecording();
    }

    //! 녹화를 재개합니다.
    public void ResumeRecord()
    {
        // Does nothing unless paused.
        if (IsSupported == false || IsPause == false)
            return;

        Everyplay.ResumeRecording();
    }

    //! 마지막 동영상을 플레이 합니다.
    public void PlayLastRecord()
    {
        if (IsSupported == false)
            return;

        Everyplay.PlayLastRecording();
    }

    //! 동영상에 추가데이터를 설정합니다.
    //! @param string 키 이름
    //! @param object 사용할 데이터
    public void SetMetadata(string key, object value)
    {
        // Not guarded by IsSupported, unlike the other calls.
        Everyplay.SetMetadata(key, value);
    }
}
