/*
 * Lets the player color a line-art picture on a copy of its texture. At setup, pixels that are
 * exactly black become outlines, and each 4-connected area of other pixels gets its own region id.
 * A stroke is then confined to the region under the press point. Update turns pointer input, from
 * the mouse or from an assigned GameObject, into image coordinates, stacks moved points and
 * interpolates dots between them. It blends brush stamps into the imageCol buffer and uploads that
 * buffer to the texture. A four-slot ring buffer keeps snapshots for undo, and callMenu stores the
 * picture and sticker layout before loading the menu scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ColoringScript : MonoBehaviour {

	/// <summary>
	/// colorBlack is the outline color that FloodFill refuses to start on or cross.
	/// </summary>
	static Color
		colorWhite = new Color(1f, 1f, 1f, 1f),
		colorBlack = new Color(0f, 0f, 0f, 1f);

	/// <summary>
	/// The initializers give 40, but Start replaces these with the width of sprBrush; size2 (half
	/// the width) becomes the distance above which a stroke segment is interpolated.
	/// </summary>
	static int
		size = 40,
		sizeCicle = size - 1,
		size2 = size / 2;
	

	public Sprite mainImage;
	public Sprite mainMask;

	public Image imgMask;
	public Image imgShadow;

	public Sprite
		sprBrush,
		brushCrayon,
		brushFixa,
		brushPencil;

	/// <summary>
	/// Active brush, set by returnSelectedBrush to one of the four mask and color pairs built in
	/// createBrushes; a mask byte is 1 where the brush sprite's alpha is non-zero.
	/// </summary>
	byte[,] _brushArray;
	Color[,] _colBrushArray;
	Color[,] _colBrush1;
	Color[,] _colBrush2;
	Color[,] _colBrush3;
	Color[,] _colBrush4;
	byte[,] _paintBrush1;
	byte[,] _paintBrush2;
	byte[,] _paintBrush3;
	byte[,] _paintBrush4;

	Color[] patternPx;

	/// <summary>
	/// Maps each image pixel (x, y) to an index into patternPx, so the pattern brush tiles the
	/// selected pattern across the picture.
	/// </summary>
	int[,] patternIdx;

	int _iBrush1X, _iBrush1Y;
	int _iBrush2X, _iBrush2Y;
	int _iBrush3X, _iBrush3Y;
	int _iBrush4X, _iBrush4Y;

	Vector3 startPos = Vector3.zero;
	Vector3 endPos = Vector3.zero;
	Vector3 actPoint = Vector3.zero;

	float twoPointDistance;

	Texture2D texPattern;
	Texture2D _backupTex;
	Texture2D _tmpImage;
	bool _bBrushDown;
	Image img;
	Vector3 lastAdded = Vector3.zero;

	Vector3 mouseDiff;
	Vector3 _realMousePosition;

	/// <summary>
	/// Region map in [x, y] order: 1 marks outline pixels, and 2 and up label each enclosed area.
	/// </summary>
	int[,] _arrayImage;
	int selectedIndex;

	/// <summary>
	/// Image-space points collected each frame while drawing; Update pops them in pairs to paint
	/// segments.
	/// </summary>
	Stack<Vector3> mousePosition = new Stack<Vector3>();

	Color[] imageCol;

	int _iTextureSize;
	int _iTexW, _iTexH;
	int _iTexBrushW, _iTexBrushH;
	int _iTexBrushW2, _iTexBrushH2;
	int BrushHCicle;
	int BrushWCicle;

	int _iCalcY;

	/// <summary>
	/// Converts (x, y) to the row-major index used by imageCol and indexedArray, which is y * width
	/// + x.
	/// </summary>
	int[,] _iMainImageIdxs;

	Rect recBounds;

	float distanceBetweenPoint;
	float fDiffX, fDiffY;
	int _iCalculatedIdx;
	float _fScaleX, _fScaleY;

	int _iRelImgW;
	int _iRelImgH;

	int[] indexedArray;

	int[] _iPatternIdx;
	int[,] _iPatternIdx2;

	/// <summary>
	/// Undo keeps a ring of UNDO_STEPS slots; arrIdx is the next slot saveAction writes, and older
	/// entries are overwritten once the ring wraps.
	/// </summary>
	const int UNDO_STEPS = 4;
	int arrIdx;
	Color [][] undoArr;
	GameObject [] goInUndoArray;

	Color [] colorBackup;

	//undo feature
	public Canvas cvs;

	public ParticleSystem ps;

	//for pc-s image
	public RectTransform MainScreenRT;
	Vector2 tmpSize;


	public Image Button_l, Button_p;
	public GameObject sticker_l, sticker_p;
	Color colorInactive = Color.white;
	Color colorActive = Color.white;

	public ModeManagerScript mms;

	public GameObject stickersHolder;

	Sprite tmpSpr;
	float _fImageRealW, _fImageRealH;

	void createPattern()
	{
		// Each row advances tmpCnt by one and wraps it after 150 rows, so every index falls inside
		// a 150 by 150 block stored row by row; the pattern texture must therefore hold at least
		// 22500 pixels.
		patternIdx = new int [_iTexW, _iTexH];
		int tmpCnt = 0;
		int tmpMod = 150;
		int tmpMod2 = 150;
		for (int j = 0; j < _iTexH; ++j) {
			for (int i = 0; i < _iTexW; ++i) {
				patternIdx [i, j] = (i % tmpMod) + (tmpCnt*tmpMod);
			}
			tmpCnt++;
			if (tmpCnt >= tmpMod2) {
				tmpCnt = 0;
			}
		}
	}

	void disableUndoButton()
	{
		// The undo buttons are dimmed to one-third opacity; enableUndoButton restores them to
		// opaque white.
		colorInactive.a = 0.33f;
		Button_l.color = colorInactive;
		Button_p.color = colorInactive;
	}

	void enableUndoButton()
	{
		Button_l.color = colorActive;
		Button_p.color = colorActive;
	}

	void Start()
	{
		// The order matters: reloadValues creates the working texture, makeArrayFromImage builds
		// the region map from it, and the brush, pattern and undo setup below need the texture
		// dimensions read here.
		Globals.brush = 0;
		Globals.iSelectedItemIdx = -1;
		reloadValues();

		makeArrayFromImage(_backupTex);
		size = sprBrush.texture.width;
		sizeCicle = size - 1;
		size2 = size / 2;
		imageCol = _tmpImage.GetPixels();
		_iTextureSize = _tmpImage.width * _tmpImage.height;
		_iTexW = _tmpImage.width;
		_iTexH = _tmpImage.height;
		_iTexBrushW = sprBrush.texture.width;
		_iTexBrushH = sprBrush.texture.height;
		_iTexBrushW2 = _iTexBrushW / 2;
		_iTexBrushH2 = _iTexBrushH / 2;
		BrushHCicle = _iTexBrushH - 1;
		BrushWCicle = _iTexBrushW - 1;
		//required for drag
		_iRelImgW = (int)(_iTexW * _fScaleX);
		_iRelImgH = (int)(_iTexH * _fScaleY);
		recBounds = GetComponent<Image> ().sprite.rect;
		// fDiffX and fDiffY are not read in the code shown.
		fDiffX = (Screen.width - _iTexW) / 2;
		fDiffY = (Screen.height - _iTexH) / 2;

		// Fills _iPatternIdx with descending values starting at 22499, one per pixel.
		_iPatternIdx = new int[_iTextureSize];
		int tmpInt = 150*150-1;
		for (int j = 0; j < _tmpImage.height; ++j) {
			for (int i = 0; i < _tmpImage.width; ++i) {
				_iPatternIdx [j*_tmpImage.width + i] = tmpInt;
				tmpInt--;
			}
		}
			
		createUndoFeature();
		createBrushes();
		createPattern();
		// The mask overlay is only shown when the selected image has a mask sprite.
		if (mainMask == null) {
			imgMask.enabled = false;
		} else {
			imgMask.enabled = true;
		}
	}

	float getAspectRatio(int w, int h)
	{
		// Returns a scale relative to an 800 by 480 reference. An exact 4:3 screen such as
		// 1024x768 uses only the long side: 1024 / 800 = 1.28. Other screens average both sides;
		// for 1920x1080 this gives (2.4 + 2.25) / 2 = 2.325.
		float ratio = (w > h) ? (float)w/h : (float)h/w;
		//4:3
		if (ratio == 4 / 3f) {
			return (w > h) ? w / 800f : h / 800f;
		} else {
			return (w > h) ? (w / 800f + h / 480f) / 2f : (w / 480f + h / 800f) / 2f;
		}
	}

	public void reloadValues()
	{
		// Globals.mainImage, when set, overrides the sprites assigned in the inspector.
		if (Globals.mainImage != null) {
			mainImage = Globals.mainImage;
			mainMask = Globals.sprSelectedImage;
		}
		if (mainImage == null) {
			return;
		}
		tmpSize = MainScreenRT.rect.size;
		_fScaleX = Screen.width / tmpSize.x;
		_fScaleY = Screen.height / tmpSize.y;
		tmpSpr = GetComponent<Image> ().sprite;
		// Instantiate clones the texture, so painting changes the copy rather than the asset, and
		// the copy becomes the displayed sprite.
		_backupTex = Instantiate (mainImage.texture);
		_tmpImage = _backupTex;
		GetComponent<Image> ().sprite = Sprite.Create (_backupTex, new Rect (0, 0, _backupTex.width, _backupTex.height), new Vector2 (0.5f, 0.5f), 80f);
		imgMask.GetComponent<Image> ().sprite = mainMask;
		if (tmpSpr == null) {
			return;
		}
		float aspectRatio = getAspectRatio(Screen.width, Screen.height);
		// _fImageRealW and _fImageRealH are the on-screen size of the picture. mouseDiff is the
		// margin that centers it, and Update subtracts this margin from the pointer before
		// dividing by the scale.
		_fImageRealW = tmpSpr.rect.width * aspectRatio;
		_fImageRealH = tmpSpr.rect.height * aspectRatio;
		mouseDiff.x = (Screen.width - _fImageRealW) / 2;
		mouseDiff.y = (Screen.height - _fImageRealH) / 2;
		mouseDiff.z = 0;
		_fScaleX = aspectRatio;
		_fScaleY = aspectRatio;
		// When reloading after Start has run, the painted pixels are copied onto the new texture
		// so the coloring is kept.
		if (imageCol != null) {
			_tmpImage.SetPixels (imageCol);
			_tmpImage.Apply (false);
		}
	}

	GameObject _tmpGO;

	bool bPress, bRelease;
	/// <summary>
	/// While a GameObject is set, its position replaces the mouse. bPress and bRelease are one-shot
	/// flags consumed by updatePointerDown and updatePointerUp.
	/// </summary>
	public void setGameObject(GameObject go){
		_tmpGO = go;
		bPress = true;
	}

	public void releaseGameObject(){
		bRelease = true;
	}

	public void releaseTutorial()
	{
		_tmpGO = null;
		bRelease = false;
		bPress = false;
		_bBrushDown = false;
	}

	Vector3 pointerPosition;
	bool pressedButton;

	bool updatePointerDown()
	{
		if (_tmpGO != null ) {
			if (bPress) {
				bPress = false;
				return true;
			} else {
				return false;
			}
		} else {
			return Input.GetMouseButtonDown (0);
		}
	}
		
	bool updatePointerUp()
	{
		if (_tmpGO != null) {
			if (bRelease) {
				// Releasing clears _tmpGO, so the pointer returns to the mouse on the next frame.
				_tmpGO = null;
				bRelease = false;
				return true;
			} else {
				return false;
			}
		} else {
			return Input.GetMouseButtonUp (0);
		}
	}

	int _iActX, _iActY;

	int paintW, paintH;

	Color paintColor;

	Color pxColor;

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			callMenu ();
		}
		if (!mms.canUseInstruments ()) {
			return;
		}
		if (_tmpGO == null) {
			pointerPosition = Input.mousePosition;
		} else { 
			Vector3 tmpFix = new Vector3 (0.1f, 0.32f, 0);
			// The pointer is the object's world position plus a fixed offset, converted to screen
			// space.
			pointerPosition = Camera.main.WorldToScreenPoint(_tmpGO.transform.position + tmpFix);
		}


		if (updatePointerDown()) {
			if (isMouseInsideScreen (pointerPosition)) {
				returnSelectedBrush(Globals.brush);
			}
			paintColor = Globals.selectedColor;
			// Screen to image coordinates: subtract the centering margin, then divide by the
			// scale. Example: with mouseDiff.x 200 and scale 2, screen x 600 gives image x 200.
			_realMousePosition = pointerPosition - mouseDiff;

			_realMousePosition.x /= _fScaleX;
			_realMousePosition.y /= _fScaleY;
			// The region under the press decides what the stroke may paint. Outside the image, or
			// on an outline, the value is 1, and the press does nothing.
			selectedIndex = isInImage ((int)_realMousePosition.x, (int)_realMousePosition.y) ? _arrayImage [(int)_realMousePosition.x, (int)_realMousePosition.y] : 1;

			if (Globals.brush == 1) { //pattern
				if (Globals.sprSelectedPattern != null) {
					patternPx = Globals.sprSelectedPattern.texture.GetPixels();
				}
			}

			_bBrushDown = selectedIndex == 1 ? false : true;
			if (!_bBrushDown) {
				return;
			}
			if (_bBrushDown && Globals.brush != -1) {
				// The snapshot is taken before any painting, so undo returns to the state before
				// this stroke.
				saveAction(null);
			}
			if (Globals.brush == 3) {
				if (mainMask != null) {
					FloodFill (_tmpImage, new Vector2 (_realMousePosition.x, _realMousePosition.y), new Color (0, 0, 0, 0), Globals.selectedColor);
				} else {
					FloodFill (_tmpImage, new Vector2 (_realMousePosition.x, _realMousePosition.y), new Color (0, 0, 0, 0), Globals.selectedColor);
				}
			
				// FloodFill writes to the texture directly, so imageCol is reloaded to keep the
				// buffer in step with it.
				imageCol = _tmpImage.GetPixels ();
				_bBrushDown = false;
			} else {
				paintDot((int)_realMousePosition.x, (int)_realMousePosition.y);
				_tmpImage.SetPixels(imageCol);
				_tmpImage.Apply (false);
			}
		} else if (updatePointerUp()){
			// A release after drawing plays the particle burst in the selected color, except for
			// brushes 2 and -1.
			if (Globals.brush != 2 && Globals.brush != -1 && _bBrushDown) {
				Vector3 particlePos = Camera.main.ScreenToWorldPoint (pointerPosition);
				particlePos.z = 10f;
				var main = ps.main;
				main.startColor = Globals.selectedColor;
				ps.transform.localPosition = particlePos;
				ps.Play ();
			}
			_bBrushDown = false;
		}

		// During a drag the position is only offset here; it is divided by the scale when pushed
		// below.
		if (_bBrushDown) {
			_realMousePosition = pointerPosition - mouseDiff;
		}

		// isMouseInsideScreen rejects points with x or y at zero or below, so Vector3.zero, which
		// startPos and endPos use to mean "unset", is never pushed.
		if (isMouseInsideScreen(_realMousePosition) && lastAdded != _realMousePosition) {
			mousePosition.Push(_realMousePosition / _fScaleX);
			lastAdded = _realMousePosition;
		}

		// The first popped point becomes startPos; each later point becomes endPos, and the pair
		// is painted as one segment.
		if (mousePosition.Count > 0 && (startPos == Vector3.zero)) {
			startPos = mousePosition.Pop();
		} else if (startPos != Vector3.zero) {
			if (mousePosition.Count > 0 && endPos == Vector3.zero) {
				endPos = mousePosition.Pop();
				twoPointDistance = Vector3.Distance(startPos, endPos);
			
				interpolationStep = Globals.brush == 6 ? 2 : size2; 

				// A short segment gets a single dot at its start. A longer one is lerped in steps
				// of 0.1 (0.05 for the pencil), which gives about ten (or twenty) dots. For a
				// 40-pixel brush, 20 pixels is the cutoff.
				if (twoPointDistance < interpolationStep) { 
					paintDot((int)startPos.x, (int)startPos.y);
					startPos = endPos;
					endPos = Vector3.zero;
					_tmpImage.SetPixels(imageCol);
					_tmpImage.Apply(false);
				} else {
					if (endPos != startPos) {
						float fTmpFloat = 0;
						while (fTmpFloat < 1.0f) {
							actPoint = Vector3.Lerp(startPos, endPos, fTmpFloat);
							if (Globals.brush == 6) {//pencil
								fTmpFloat += 0.05f;
							} else {
								fTmpFloat += 0.1f;
							}
							paintDot((int)actPoint.x, (int)actPoint.y);
						}
						_tmpImage.SetPixels(imageCol);
						_tmpImage.Apply(false);
					}
					startPos = endPos;
					endPos = Vector3.zero;
				}
			}
			// Once the button is up and no points remain, the endpoints are cleared, so the next
			// stroke does not join onto this one.
			if (!_bBrushDown && mousePosition.Count <= 0) { //do not do anything when mouse is up and push is crashed
				actPoint = Vector3.zero;
				startPos = Vector3.zero;
				endPos = Vector3.zero;
			}
		}
	}


	void returnSelectedBrush(int brushIdx)
	{
		// Brushes 0 to 3 and any other value use sprBrush; 4 uses brushFixa, 5 brushCrayon and 6
		// brushPencil. The Cicle fields hold the last valid index, one less than the size.
		switch (brushIdx) {
		case 0:
			_colBrushArray = _colBrush1;
			_brushArray = _paintBrush1;
			BrushHCicle = _iBrush1Y - 1;
			BrushWCicle = _iBrush1X - 1;
			break;
		case 1:
			_colBrushArray = _colBrush1;
			_brushArray = _paintBrush1;
			BrushHCicle = _iBrush1Y - 1;
			BrushWCicle = _iBrush1X - 1;
			break;
		case 2:
			_colBrushArray = _colBrush1;
			_brushArray = _paintBrush1;
			BrushHCicle = _iBrush1Y - 1;
			BrushWCicle = _iBrush1X - 1;
			break;
		case 3:
			_colBrushArray = _colBrush1;
			_brushArray = _paintBrush1;
			BrushHCicle = _iBrush1Y - 1;
			BrushWCicle = _iBrush1X - 1;
			break;
		case 4:
			_colBrushArray = _colBrush3;
			_brushArray = _paintBrush3;
			BrushHCicle = _iBrush3Y - 1;
			BrushWCicle = _iBrush3X - 1;
			break;
		case 5:
			_colBrushArray = _colBrush2;
			_brushArray = _paintBrush2;
			BrushHCicle = _iBrush2Y - 1;
			BrushWCicle = _iBrush2X - 1;
			break;
		case 6:
			_colBrushArray = _colBrush4;
			_brushArray = _paintBrush4;
			BrushHCicle = _iBrush4Y - 1;
			BrushWCicle = _iBrush4X - 1;
			break;
		default:
			_colBrushArray = _colBrush1;
			_brushArray = _paintBrush1;
			BrushHCicle = _iBrush1Y - 1;
			BrushWCicle = _iBrush1X - 1;
			break;
		}
		// Half sizes center each stamp on the pointer.
		_iTexBrushW2 = (BrushWCicle+1) / 2;
		_iTexBrushH2 = (BrushHCicle+1) / 2;
	}

	bool bCanDraw(int x, int y)
	{
		if (x < 0 || y < 0 || x >= _iTexW || y >= _iTexH) {
			return false;
		}
		return true;
	}

	int interpolationStep;

	void paintDot(int x, int y)
	{
		// The stamp's corner is the point minus half the brush. For a 40-pixel brush at x = 100,
		// it covers x 80 to 119.
		x = x - _iTexBrushW2;
		y = y - _iTexBrushH2;

		paintW = BrushWCicle;
		paintH = BrushHCicle;

		for (int j = paintH; j >= 0; j--) {
			for (int i = paintW; i >= 0; i--) {
				if (bCanDraw (x + i, y + j)) {
					_iCalculatedIdx = _iMainImageIdxs [x + i, y + j];
					// A pixel is written only where the brush mask is set and the pixel's region
					// equals the one pressed, which keeps paint inside the outlines.
					if (_brushArray [i, j] == 1 && indexedArray [_iCalculatedIdx] == selectedIndex) {
						paint(_iCalculatedIdx, i, j, x+i, y+j);
					}
				}
			}
		}
	}
	/// <summary>
	/// idx is the flat pixel index, (x, y) the brush-local position and (posX, posY) the image
	/// position.
	/// </summary>
	void paint(int idx, int x, int y, int posX, int posY)
	{
		if (Globals.brush == 0) {
			pxColor = _colBrushArray [x, y];
			// Blends with brush alpha as weight and forces the result opaque. Example: red paint
			// at alpha 0.25 over white gives (1, 0.75, 0.75).
			colorOUT.r = paintColor.r * pxColor.a + imageCol [idx].r * (1 - pxColor.a);
			colorOUT.g = paintColor.g * pxColor.a + imageCol [idx].g * (1 - pxColor.a);
			colorOUT.b = paintColor.b * pxColor.a + imageCol [idx].b * (1 - pxColor.a);
			colorOUT.a = 1;
			imageCol [idx] = colorOUT;
		} else if (Globals.brush == 1) {
			
			// The pattern brush copies the tiled pattern pixel and ignores brush alpha.
			imageCol [idx] = patternPx [patternIdx [posX, posY]];

		} else if (Globals.brush == 4) {
			pxColor = _colBrushArray [x, y];
			colorOUT.r = paintColor.r * pxColor.a + imageCol [idx].r * (1 - pxColor.a);
			colorOUT.g = paintColor.g * pxColor.a + imageCol [idx].g * (1 - pxColor.a);
			colorOUT.b = paintColor.b * pxColor.a + imageCol [idx].b * (1 - pxColor.a);
			colorOUT.a = 1;
			imageCol [idx] = colorOUT;
		} else if (Globals.brush == 5) {
			pxColor = _colBrushArray [x, y];
			colorOUT.r = paintColor.r * pxColor.a + imageCol [idx].r * (1 - pxColor.a);
			colorOUT.g = paintColor.g * pxColor.a + imageCol [idx].g * (1 - pxColor.a);
			colorOUT.b = paintColor.b * pxColor.a + imageCol [idx].b * (1 - pxColor.a);
			colorOUT.a = 1;
			imageCol [idx] = colorOUT;
		} else if (Globals.brush == 6) {
			pxColor = _colBrushArray [x, y];
			colorOUT.r = paintColor.r * pxColor.a + imageCol [idx].r * (1 - pxColor.a);
			colorOUT.g = paintColor.g * pxColor.a + imageCol [idx].g * (1 - pxColor.a);
			colorOUT.b = paintColor.b * pxColor.a + imageCol [idx].b * (1 - pxColor.a);
			colorOUT.a = 1;
			imageCol [idx] = colorOUT;
		} else {
			// Other brush values blend toward white with the same alpha weighting.
			pxColor = _colBrushArray[x, y];
			colorOUT.r = 1 * pxColor.a + imageCol [idx].r * (1 - pxColor.a);
			colorOUT.g = 1 * pxColor.a + imageCol [idx].g * (1 - pxColor.a);
			colorOUT.b = 1 * pxColor.a + imageCol [idx].b * (1 - pxColor.a);
			colorOUT.a = 1;
			imageCol[idx] = colorOUT;
		}
	}

	float tmpAlpha;
	
	float SRCa;
	float DESTa;
	float OUTa;
	Color colorOUT;
	Color testColor;
	Color _tmpColor;
	bool undoActive;

	bool isInImage(int x, int y)
	{
		if (x < 0 || x >= _iTexW || y < 0 || y >= _iTexH) {
			return false;
		}
		return true;
	}

	bool isInsideImg(int x, int y)
	{
		if (x < 0 || x >= _fImageRealW || y < 0 || y >= _fImageRealH) {
			return false;
		}
		return true;
	}

	bool isMouseInsideScreen(Vector3 mousePos)
	{
		// The edges are exclusive, so a coordinate of exactly 0 or the screen size counts as
		// outside.
		if (mousePos.x <= 0 || mousePos.x >= Screen.width || mousePos.y <= 0 || mousePos.y >= Screen.height) {
			return false;
		}
		return true;
	}

	Color getColorByIdx(int idx)
	{
		// Returns an opaque grey whose level is idx / 115.
		return new Color (1f / 115f * idx, 1f / 115f * idx, 1f / 115f * idx, 255f / 255f);
	}

    void makeArrayFromImage(Texture2D tex)
    {
		if (tex == null) {
			return;
		}
        int width = tex.width;
        int height = tex.height;
        _arrayImage = new int[width, height];
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                    // Only exact Color.black counts as an outline; anti-aliased dark pixels stay
                    // fillable and get labeled as part of an area.
                    if (tex.GetPixel(j, i).Equals(Color.black))
                        _arrayImage[j, i] = 1;
                    else
                        _arrayImage[j, i] = 0;
            }
        }
        // The region map must exist before indexedArray is copied from it, so labeling runs here.
        tex.Apply(false);
        indexColorArrays(width, height);

        indexedArray = new int[width * height];
        for (int i = 0; i < width * height; i++)
        {
            // Flattens the region map in row-major order, the same order GetPixels uses for
            // imageCol.
            indexedArray[i] = _arrayImage[i % width, i / width];
        }

		_iMainImageIdxs = new int[width, height];
		for(int i = 0; i < height; ++i)
		{
			for (int j = 0; j < width; ++j) {
				_iMainImageIdxs [j, i] = i * width + j;
			}
		}
    }

    void indexColorArrays(int width, int height)
    {
        // Labels start at 2 because 0 means "not yet labeled" and 1 means outline. The counter
        // only advances when fillIndex actually labels a new area.
        int indexer = 2;
            for (int j = 0; j < width; j++)
            {
                for (int i = 0; i < height; i++)
                {
                    if (fillIndex(new Vector2(j, i), indexer, width, height))
                    {
                        indexer++;
                    }
                }
            }
    }

    bool fillIndex(Vector2 pt, int colorIdx, int w, int h)
    {
        Stack<Vector2> pixels = new Stack<Vector2>();
        int targetColor = _arrayImage[(int)pt.x, (int)pt.y];
        // Returns false for outline pixels or pixels that already belong to a labeled area, so
        // each area is labeled once.
        if (targetColor != 0)
        {
            return false;
        }
        pixels.Push(pt);

        while (pixels.Count > 0)
        {
            Vector2 temp = pixels.Pop();
            if (temp.x < w && temp.x >= 0 && temp.y < h && temp.y >= 0 && _arrayImage[(int)temp.x, (int)temp.y] == 0)
            {
                _arrayImage[(int)temp.x, (int)temp.y] = colorIdx;
                pixels.Push(new Vector2((int)temp.x - 1, (int)temp.y));
                pixels.Push(new Vector2((int)temp.x + 1, (int)temp.y));
                pixels.Push(new Vector2((int)temp.x, (int)temp.y - 1));
                pixels.Push(new Vector2((int)temp.x, (int)temp.y + 1));
            }
        }
        return true;
    }

    void FloodFill(Texture2D tex, Vector2 pt, Color targetColor, Color replacementColor)
    {
        Stack<Vector2> pixels = new Stack<Vector2>();
        // The targetColor argument is replaced by the pixel under the start point. Filling spreads
        // to every 4-neighbor that is neither black nor the replacement color, so it crosses
        // shading up to the outlines.
        targetColor = tex.GetPixel((int)pt.x, (int)pt.y);
        if (targetColor.Equals(replacementColor))
        {
            return;
        }
        // Starting on an outline does nothing.
        if (targetColor.Equals(colorBlack))
        {
            return;
        }
        pixels.Push(pt);

        while (pixels.Count > 0)
        {
            Vector2 temp = pixels.Pop();
			if (temp.x < tex.width && temp.x >= 0 && temp.y < tex.height && temp.y >= 0)
            {
				_tmpColor = tex.GetPixel ((int)temp.x, (int)temp.y);
				if (!_tmpColor.Equals(colorBlack) && !_tmpColor.Equals(replacementColor))
                {
                    tex.SetPixel((int)temp.x, (int)temp.y, replacementColor);
					// On the first write the stack is empty, and replacementColor is re-read from
					// the texture, so later comparisons use the value the texture actually stored.
					// This matters when the texture keeps fewer bits than the requested color,
					// because otherwise filled pixels would never compare equal and would be
					// filled again.
					if (pixels.Count == 0) {
						replacementColor = tex.GetPixel ((int)temp.x, (int)temp.y);
					}
                    pixels.Push(new Vector2((int)temp.x - 1, (int)temp.y));
                    pixels.Push(new Vector2((int)temp.x + 1, (int)temp.y));
                    pixels.Push(new Vector2((int)temp.x, (int)temp.y - 1));
                    pixels.Push(new Vector2((int)temp.x, (int)temp.y + 1));
                }
            }
        }
        // One Apply uploads all SetPixel writes at the end.
        tex.Apply(false);
    }

    void FloodFill2(Texture2D tex, Vector2 pt, Color targetColor, Color replacementColor)
    {
        Stack<Vector2> pixels = new Stack<Vector2>();
        // Unlike FloodFill, this version spreads only across pixels that exactly equal the
        // starting color, and it does not stop at black.
        targetColor = tex.GetPixel((int)pt.x, (int)pt.y);
        if (targetColor.Equals(replacementColor))
        {
			return;
        }
        pixels.Push(pt);
        while (pixels.Count > 0)
        {
            Vector2 temp = pixels.Pop();
            if (temp.x < tex.width && temp.x >= 0 && temp.y < tex.height && temp.y >= 0)
            {
                if (tex.GetPixel((int)temp.x, (int)temp.y).Equals(targetColor))
                {
                    if (!tex.GetPixel((int)temp.x, (int)temp.y).Equals(replacementColor))
                    {
                        tex.SetPixel((int)temp.x, (int)temp.y, replacementColor);
                        pixels.Push(new Vector2((int)temp.x - 1, (int)temp.y));
                        pixels.Push(new Vector2((int)temp.x + 1, (int)temp.y));
                        pixels.Push(new Vector2((int)temp.x, (int)temp.y - 1));
                        pixels.Push(new Vector2((int)temp.x, (int)temp.y + 1));
                    }
                }
            }
        }
        tex.Apply(false);
    }


	/// <summary>
	/// Sized 40 by 40, because static initializers run in textual order before Start changes size.
	/// </summary>
	static int[,] pointer = new int[size,size];

	void createUndoFeature()
	{
		goInUndoArray = new GameObject [UNDO_STEPS];
		undoArr = new Color [UNDO_STEPS][];
		arrIdx = 0;
		for (int i = 0; i < UNDO_STEPS; ++i) {
			undoArr [i] = null;
			goInUndoArray [i] = null;
		}
		disableUndoButton ();	//disable undo btn
	}

	public void undo()
	{
		// Steps back before checking, wrapping from 0 to UNDO_STEPS - 1. Example: after five saves
		// arrIdx is 1, so undo reads slot 0, which holds the fifth snapshot.
		if (--arrIdx < 0) {
			arrIdx = UNDO_STEPS - 1;
		}
		if (undoArr == null) {
			return;
		} 
		if (undoArr [arrIdx] == null) {
			return;
		}
		// A slot holding a GameObject is undone by destroying that object, and the pixels are left
		// as they are; otherwise the snapshot replaces both the texture and imageCol.
		if (goInUndoArray [arrIdx] != null) {
			Destroy (goInUndoArray [arrIdx], 0);
		} else {
			_tmpImage.SetPixels (imageCol = (undoArr [arrIdx]));
			_tmpImage.Apply (false);
		}
		goInUndoArray [arrIdx] = null;
		undoArr [arrIdx] = null;
		// The buttons stay active while any slot still holds a snapshot.
		for (int i = 0; i < UNDO_STEPS; ++i) {
			if (undoArr [i] != null) {
				return;
			}
		}
		disableUndoButton ();
	}

	public void saveAction(GameObject go)
	{
		// Stores a copy of the current texture pixels. go is null for strokes; a non-null go makes
		// undo destroy that object instead.
		undoArr [arrIdx] = _tmpImage.GetPixels();
		goInUndoArray [arrIdx] = go;
		if (++arrIdx > UNDO_STEPS - 1) {
			arrIdx = 0;
		}
		enableUndoButton ();
	}

	void createBrushes (){
		int tmpW = sprBrush.texture.width;
		int tmpH = sprBrush.texture.height;


		_colBrush1 = new Color[tmpW, tmpH];
		_paintBrush1 = new byte[tmpW, tmpH];
		_iBrush1X = tmpW;
		_iBrush1Y = tmpH;

		for (int j = 0; j < tmpH; ++j) {
			for (int i = 0; i < tmpW; ++i) {
				// A pixel belongs to the brush mask when its alpha is non-zero; the stored color
				// keeps that alpha for blending in paint. GetPixel requires each brush texture to
				// be readable.
				_paintBrush1 [i, j] = (byte)(sprBrush.texture.GetPixel (i, j).a == 0 ? 0 : 1);
				_colBrush1 [i, j] =  sprBrush.texture.GetPixel (i, j);
			}
		}

		tmpW = brushCrayon.texture.width;
		tmpH = brushCrayon.texture.height;
		_colBrush2 = new Color[tmpW, tmpH];
		_paintBrush2 = new byte[tmpW, tmpH];
		_iBrush2X = tmpW;
		_iBrush2Y = tmpH;

		for (int j = 0; j < tmpH; ++j) {
			for (int i = 0; i < tmpW; ++i) {
				_paintBrush2 [i, j] = (byte)(brushCrayon.texture.GetPixel (i, j).a == 0 ? 0 : 1);
				_colBrush2 [i, j] =  brushCrayon.texture.GetPixel (i, j);
			}
		}

		tmpW = brushFixa.texture.width;
		tmpH = brushFixa.texture.height;
		_colBrush3 = new Color[tmpW, tmpH];
		_paintBrush3 = new byte[tmpW, tmpH];

		_iBrush3X = tmpW;
		_iBrush3Y = tmpH;

		for (int j = 0; j < tmpH; ++j) {
			for (int i = 0; i < tmpW; ++i) {
				_paintBrush3 [i, j] = (byte)(brushFixa.texture.GetPixel (i, j).a == 0 ? 0 : 1);
				_colBrush3 [i, j] =  brushFixa.texture.GetPixel (i, j);
			}
		}

		tmpW = brushPencil.texture.width;
		tmpH = brushPencil.texture.height;

		_colBrush4 = new Color[tmpW, tmpH];
		_paintBrush4 = new byte[tmpW, tmpH];
		_iBrush4X = tmpW;
		_iBrush4Y = tmpH;

		for (int j = 0; j < tmpH; ++j) {
			for (int i = 0; i < tmpW; ++i) {
				_paintBrush4 [i, j] = (byte)(brushPencil.texture.GetPixel (i, j).a == 0 ? 0 : 1);
				_colBrush4 [i, j] =  brushPencil.texture.GetPixel (i, j);
			}
		}
	}

	public void callMenu(){
		// The file name is the save prefix followed by the one-based image number; image index 0
		// becomes "…1.png".
		string s = Application.persistentDataPath + "/" + Globals.strSaveName + (Globals.iSelectedImage + 1) + ".png";
		File.WriteAllBytes (s, _tmpImage.EncodeToPNG());
		// The in-memory copy is updated as well, so the menu shows the colored picture without
		// reloading the file.
		Globals.loadedImages [Globals.iSelectedImage].texture.SetPixels (_tmpImage.GetPixels ());
		Globals.loadedImages[Globals.iSelectedImage].texture.Apply ();
		#region StickerSave
		RectTransform rt;
		// Every sticker slot is first reset to -1. Then, for each child of stickersHolder, the
		// slot holds the sticker index, the anchored x and y, and the image index.
		for (int i = 0; i < Globals.MAX_STICKERS; ++i) {
			Globals.actualLevelStickers [i, 0] = -1;
			Globals.actualLevelStickers [i, 1] = -1;
			Globals.actualLevelStickers [i, 2] = -1;
			Globals.actualLevelStickers [i, 3] = -1;
			if (i < stickersHolder.transform.childCount) {
				rt = stickersHolder.transform.GetChild (i).GetComponent<RectTransform> ();
				Globals.actualLevelStickers [i, 0] = stickersHolder.transform.GetChild (i).GetComponent<stickerSelf> ().getIndex ();
				Globals.actualLevelStickers [i, 1] = rt.anchoredPosition.x;
				Globals.actualLevelStickers [i, 2] = rt.anchoredPosition.y;
				Globals.actualLevelStickers [i, 3] = stickersHolder.transform.GetChild (i).GetComponent<stickerSelf> ().getImgIdx ();
			}
		}
		Globals.saveStickers (Globals.iSelectedImage);
		#endregion
		UnityEngine.SceneManagement.SceneManager.LoadScene("main_menu_l");
	}
}
