/*
 * Plays a block-tiled video clip as a mesh. The clip's binary data gives sizes, a frame count and,
 * for each frame, the atlas block for every cell of a grid. Each frame rewrites the UVs of one
 * quad per cell to show that block of the animation's texture. ValidateAnimation parses the data
 * and builds the grid mesh, renderer and material, ApplyFrame steps through frames in order, and
 * ApplyVideoFrame updates the UVs. InvalidateAnimation drops the built state so that the next
 * validation rebuilds it.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class VideoSceneObject : BaseAnimatedSceneObject
{
	[System.Serializable]
	public class VideoAnimation : Animation
	{
		/// <summary>
		/// The binary clip data, and the atlas texture that its block indices refer to.
		/// </summary>
		public TextAsset videoClip;
		public Texture2D videoTexture;
	}

	public System.Collections.Generic.List<VideoAnimation> animations;

	private VideoAnimation _currentAnimation = null;

	private int numFrames = -1;

	private int videoWidth;
	private int videoHeight;
	private int canvasWidth;
	private int canvasHeight;
	private int blockSize;
	private int xOffset;
	private int yOffset;

	private int[] indices = null;

	Vector3[] vertices = null;
	Vector2[] vertUvs = null;
	int[] vertIndices = null;
	Mesh mesh = null;
	MeshRenderer renderer = null;
	Material material = null;
	MeshFilter filter = null;

	/// <summary>
	/// Copied to the MeshRenderer in ValidateAnimation; Utils.SetOrder also writes these fields.
	/// </summary>
	public string sortingLayerName = "front";
	public int sortingOrder = 9999;

	/// <summary>
	/// The last frame applied; -1 means none yet, so the next ApplyFrame starts from frame 0.
	/// </summary>
	private int videoFrameIndex = -1;
	public bool debugDraw = false;

	#region implemented abstract members of BaseAnimatedSceneObject

	public override Animation currentAnimation 
	{
		get 
		{
			return _currentAnimation;
		}
		set 
		{
			// Assigning any other animation type fails this cast.
			_currentAnimation = (VideoAnimation)value;
		}
	}

	public override IEnumerator GetEnumerator ()
	{
		if (null == animations)
			animations = new System.Collections.Generic.List<VideoAnimation> ();
		for (var i = 0; i < animations.Count; i++)
			yield return animations[i];
	}

	protected override void InvalidateAnimation()
	{
		numFrames = -1;
		indices = null;

		vertices = null;
		vertUvs = null;
		vertIndices = null;
		mesh = null;

		renderer = null;
		filter = null;

		videoFrameIndex = -1;

		base.InvalidateAnimation ();
	}

	protected override void ValidateAnimation()
	{
		var stream = new MemoryStream (_currentAnimation.videoClip.bytes);
		var reader = new BinaryReader(stream);
		// Skips a 54-byte header, then reads eight 32-bit fields.
		for (int i = 0; i < 54; i += 2) 
			reader.ReadInt16();
		this.videoWidth = reader.ReadInt32 ();
		this.videoHeight = reader.ReadInt32 ();
		this.canvasWidth = reader.ReadInt32 ();
		this.canvasHeight = reader.ReadInt32 ();
		this.numFrames = reader.ReadInt32 ();
		this.blockSize = reader.ReadInt32 ();
		this.xOffset = reader.ReadInt32 ();
		this.yOffset = reader.ReadInt32 ();

		var comW = this.canvasWidth / this.blockSize;
		var comH = this.canvasHeight / this.blockSize;
		// One block index per grid cell per frame, stored frame by frame and row by row within
		// each frame.
		var len = this.numFrames * comW * comH;
		this.indices = new int[len];

		byte[] bytes = reader.ReadBytes( 4 * len );
		System.Buffer.BlockCopy(bytes, 0, this.indices, 0, bytes.Length);

		vertices = new Vector3[4 * comW * comH];
		vertUvs = new Vector2[4 * comW * comH];
		vertIndices = new int[6 * comW * comH];
		
		int k = 0;
		int n = 0;
		// One block covers 0.01 × blockSize units, so 16 pixels become 0.16, and the grid is
		// shifted by half the video size and by the offsets. Each quad's corners are top-left,
		// top-right, bottom-left and bottom-right, drawn as triangles 0-2-3 and 3-1-0.
		float  size = 0.01f * this.blockSize;
		for (int y = 0; y < comH; ++y) 
		{
			for (int x = 0; x < comW; ++x) 
			{
				vertices[k++] = new Vector3(x * size - 0.005f * this.videoWidth - 0.01f * this.xOffset, -y * size + 0.005f * this.videoHeight + 0.01f * this.yOffset, 0.0f);
				vertices[k++] = new Vector3((x + 1) * size - 0.005f * this.videoWidth - 0.01f * this.xOffset, -y * size + 0.005f * this.videoHeight + 0.01f * this.yOffset, 0.0f);
				vertices[k++] = new Vector3(x * size - 0.005f * this.videoWidth - 0.01f * this.xOffset, -(y + 1) * size + 0.005f * this.videoHeight + 0.01f * this.yOffset, 0.0f);
				vertices[k++] = new Vector3((x + 1) * size - 0.005f * this.videoWidth - 0.01f * this.xOffset, -(y + 1) * size + 0.005f * this.videoHeight + 0.01f * this.yOffset, 0.0f);

				vertIndices[n++] = 0 + 4 * (x + y * comW);
				vertIndices[n++] = 2 + 4 * (x + y * comW);
				vertIndices[n++] = 3 + 4 * (x + y * comW);
				vertIndices[n++] = 3 + 4 * (x + y * comW);
				vertIndices[n++] = 1 + 4 * (x + y * comW);
				vertIndices[n++] = 0 + 4 * (x + y * comW);
			}
		}

		filter = GetComponent<MeshFilter>();
		if (null == filter)
		{
			filter = gameObject.AddComponent <MeshFilter>();
		}

		renderer = GetComponent<MeshRenderer>();
		if (null == renderer)
		{
			renderer = gameObject.AddComponent<MeshRenderer>();
		}

		renderer.sortingLayerName = this.sortingLayerName;
		renderer.sortingOrder = this.sortingOrder;
		
		mesh = filter.mesh;
		mesh.Clear ();

		mesh.vertices = vertices;
		mesh.uv = vertUvs;
		mesh.triangles = vertIndices;

		// The material is created on the first validation and given the clip's atlas texture on each.
		if (null == material)
		{
			material = new Material(Shader.Find("Sprites/Default"));
		}
		renderer.sharedMaterial = material;
		material.mainTexture = _currentAnimation.videoTexture;

		base.ValidateAnimation();
	}

	protected override int GetNumFrames ()
	{
		// Before validation, the frame count is read straight from the header without building
		// anything.
		if( this.numFrames < 0 )
		{
			var stream = new MemoryStream (_currentAnimation.videoClip.bytes);
			var reader = new BinaryReader(stream);
			for (int i = 0; i < 54; i += 2) 
				reader.ReadInt16();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			return reader.ReadInt32();
		}
		return this.numFrames;
	}
	
	protected override void ApplyFrame (int frameIndex)
	{
		if (this.numFrames > 0)
		{
			frameIndex = Utils.Max(frameIndex, 0);

			// Frames are applied one at a time, wrapping at numFrames, because a frame may leave
			// blocks showing the previous frame's UVs. Moving from frame 2 back to frame 1 of 10
			// applies 3 through 9, then 0, then 1.
			while (this.videoFrameIndex != frameIndex)
			{
				this.videoFrameIndex++;
				this.videoFrameIndex %= this.numFrames;
				ApplyVideoFrame(this.videoFrameIndex);
			}
		}
	}

	private void ApplyVideoFrame(int frameN)
	{
		int canvasBlockWidth = this.canvasWidth / this.blockSize;
		int canvasBlockHeight = this.canvasHeight / this.blockSize;
		int texBlockWidth = this._currentAnimation.videoTexture.width / this.blockSize;
		int texBlockHeight = this._currentAnimation.videoTexture.height / this.blockSize;
		float texelStepX = 1.0f / this._currentAnimation.videoTexture.width;
		float texelStepY = 1.0f / this._currentAnimation.videoTexture.height;

		if( debugDraw )
		{
			// Debug mode clears all UVs first, so blocks not updated in this frame show the
			// texture's corner texel instead of older content.
			for (int i = 0; i < canvasBlockWidth * canvasBlockHeight; ++i) 
			{
				this.vertUvs[i << 2].x = 0.0f;
				this.vertUvs[i << 2].y = 0.0f;
				
				this.vertUvs[(i << 2) + 1].x = 0.0f;
				this.vertUvs[(i << 2) + 1].y = 0.0f;
				
				this.vertUvs[(i << 2) + 2].x = 0.0f;
				this.vertUvs[(i << 2) + 2].y = 0.0f;
				
				this.vertUvs[(i << 2) + 3].x = 0.0f;
				this.vertUvs[(i << 2) + 3].y = 0.0f;
			}
		}
		for (int i = 0; i < canvasBlockWidth * canvasBlockHeight; i++) 
		{			
			int by = (i / canvasBlockWidth);
			int bx = (i % canvasBlockWidth);
			
			int blockId = this.indices [bx + by * canvasBlockWidth + frameN * (canvasBlockWidth * canvasBlockHeight)];

			int vertN = 4 * i;

			if (blockId < 0) 
			{
				// A negative entry -n leaves this block and the next n-1 unchanged: with -3, this
				// cell and two more are skipped.
				i += -blockId - 1;
			}
			else 
			{
				
				// Atlas block ids run row by row: with a 256-wide texture and 16-pixel blocks, id
				// 35 is column 3, row 2. Each corner is inset one texel toward the block's inside,
				// and V is flipped because rows count from the top.
				int texBlockNx = blockId % texBlockWidth;
				int texBlockNy = blockId / texBlockWidth;
				this.vertUvs[vertN].x = (float)texBlockNx / (float)texBlockWidth  + texelStepX;
				this.vertUvs[vertN].y = 1.0f - ((float)texBlockNy / (float)texBlockHeight + texelStepY);
				
				this.vertUvs[vertN + 1].x = (float)(texBlockNx + 1) / (float)texBlockWidth  - texelStepX;
				this.vertUvs[vertN + 1].y = 1.0f - ((float)texBlockNy / (float)texBlockHeight + texelStepY);
				
				this.vertUvs[vertN + 2].x = (float)texBlockNx / (float)texBlockWidth  + texelStepX;
				this.vertUvs[vertN + 2].y = 1.0f - ((float)(texBlockNy + 1) / (float)texBlockHeight - texelStepY);
				
				this.vertUvs[vertN + 3].x = (float)(texBlockNx + 1) / (float)texBlockWidth  - texelStepX;
				this.vertUvs[vertN + 3].y = 1.0f - ((float)(texBlockNy + 1) / (float)texBlockHeight - texelStepY);
			}
		}

		this.mesh.uv = this.vertUvs;
	}
	#endregion
}
