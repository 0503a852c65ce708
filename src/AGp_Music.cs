/*
 * Copies a whole AudioClip's interleaved samples and adds them into each buffer passed to
 * OnAudioFilterRead, scaled by gain_ times the fade envelope. start and stop set run_ and the
 * fade, and Update must run every frame so the fade advances. OnAudioFilterRead consumes and moves
 * offset_, and at the clip end it either wraps or ends playback. A negative start offset delays
 * the clip by that many frames.
 */
using UnityEngine;

public class AGp_Music {

	public enum LogLevel
	{
		NoLog		= 0,
		Error		= 2,
		Verbose		= 3,
		VeryVerbose	= 4
	};
	   
  	public LogLevel loglevel = LogLevel.NoLog;
    public float[] data_;
    
    AGp_Fade fade_ = new AGp_Fade();
    
    public float next_layer_gain = -1;
    
    private bool loop_mode_;
    int sampling_rate_;
    int channels_count_;
    int samples_count_;
    /// <summary>
    /// When positive, this replaces the clip length as the point where reading wraps or ends.
    /// </summary>
    int force_loop_ = -1;

    int offset_;
    /// <summary>
    /// run_ is 1 while playing, -1 while stopping (fading out or waiting for the end), and 0 when
    /// silent; isPlaying counts both 1 and -1 as playing.
    /// </summary>
    int run_;
    float gain_ = 1.0f;
    
    bool initialised = false;
    
    
    public AGp_Music(AudioClip audioclip, int sampling_rate, int channels_count) 
    {
		if (audioclip == null) {
        	initialised = false;
			return;
		}

		samples_count_ = audioclip.samples;
		data_ = new float[samples_count_ * channels_count];
		
		audioclip.GetData(data_, 0);
	    
        sampling_rate_ = sampling_rate;
        channels_count_ = channels_count;
    	
    	initialised = true;
    }
    
    public int get_samples_count()
    {
    	return samples_count_; 
    }
    
    public void start(bool loop_mode, float fade_duration, int offset)
    {
    	if (!initialised) {
    		return;
    	}
    		
    	run_ = 1;
        
    	fade_.FadeIn(fade_duration);

        loop_mode_ = loop_mode;
        // offset is in frames, and multiplying by channels turns it into an index in interleaved
        // data_, e.g. frame 100 in stereo is index 200.
        offset_ = offset * channels_count_;
    }
    
    public void stop(float fade_duration)
    {
    	if (!initialised) {
    		return;
    	}
    	
    	fade_.FadeOut(fade_duration);
    	
    	if (fade_duration == 0.0f) {
    		// With no fade the sound cuts at once; otherwise run_ -1 keeps mixing, and
    		// OnAudioFilterRead sets it to 0 the next time the clip end is reached.
    		run_ = 0;
    	} else {
    		run_ = -1;
    	}
    }
    
    public void stop_wait_end()
    {
		run_ = -1;	
    }
    
    public void set_gain(float _gain)
    {
    	gain_ = _gain;
    }
    
    public void Update()
    {
    	fade_.Update();
    }
    
    public void OnAudioFilterRead(float[] data, int channels)
    {
    	
    	if (!initialised) {
    		return;
    	}
    	
    	if (run_ == 0) {
    		return;
    	}
    	
    	int data_length = data.Length;
    	int data_music_length;
    	
    	if (force_loop_ > 0) {
    		data_music_length = force_loop_;
    	} else {
    		data_music_length = data_.Length;
    	}
    	
    	float current_gain = gain_ * fade_.GetFadeValue();
    	
    	// The whole buffer falls before the clip starts, so it only counts down, e.g. offset_
    	// -3000 with a 2048-sample buffer becomes -952.
    	if (offset_ + data_length < 0) {
			// on attend que l'offset de la layer actuelle passe 0
    		offset_ += data_length;
    		return;
    	}

		if (offset_ < 0) {
			// The clip starts inside this buffer, so the first -offset_ slots are left untouched
			// and mixing begins from data_[0].
			int start_offset = -offset_;
			
			for (int i = start_offset; i < data_length; ++i)
			{
				data[i] = data[i] + data_[i - start_offset] * current_gain;
			}
			
			offset_ += data_length;
			return;
		}
		
		if (offset_ + data_length < data_music_length) {
			for (int i = 0; i < data_length; ++i)
			{
				data[i] = data[i] + data_[offset_ + i] * current_gain;
			}
			
			offset_ += data_length;
			return;
		}
		
		// The buffer crosses the clip end, so only read_length samples are mixed and offset_
		// becomes the resume point, e.g. length 10000, offset_ 9000 and buffer 2048 give read 1000
		// and offset_ 1048.
		int read_length = data_music_length - offset_;
		int future_length = data_length - read_length;
		for (int i = 0; i < read_length; ++i)
		{
			data[i] = data[i] + data_[offset_ + i] * current_gain;
		}
		
		offset_ = future_length;
		
		if (run_ < 0) {
			run_ = 0;
		}
    	
    	if (loop_mode_ == false) {
    		run_ = 0;
			return;
    	}
		
		// Only a looping clip that is still running fills the rest of the buffer from the clip
		// start, which matches the new offset_.
		if (run_ > 0) {
			for (int i = read_length; i < data_length; ++i)
			{
				data[i] = data[i] + data_[i - read_length] * current_gain;
			}
		}
		
    }
    
    public bool isPlaying() 
    {
    	return (run_ == 1 || run_ == -1);
    }
    
    
    public int getOffset()
    {
    	return offset_;
    }
    
    private void Log_(string log)
    {
    	Debug.Log("AGp_Music " + log);	
    }
	
}
