using UnityEngine;

/// <summary>
/// A sticker placed on the picture: the slot of the button it came from, the index of its sprite in
/// Stickers.stickers, and the position it flies back to when it is removed.
/// </summary>
public class stickerSelf : MonoBehaviour
{
    const float STEP = 40f;

    int _iIndex;
    int _iImgIdx;
    Vector3 _vecTarget;
    bool _bMoving;

    public void setIndex(int idx)
    {
        _iIndex = idx;
    }

    public int getIndex()
    {
        return _iIndex;
    }

    public void setRealImgIdx(int idx)
    {
        _iImgIdx = idx;
    }

    public int getImgIdx()
    {
        return _iImgIdx;
    }

    public void setPosition(Vector3 pos)
    {
        _vecTarget = pos;
    }

    public void moveAndDestroy()
    {
        _bMoving = true;
    }

    // A step a frame towards the target; the sticker is destroyed when it gets there.
    void Update()
    {
        if (!_bMoving)
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, _vecTarget);
        if (distance <= STEP)
        {
            transform.position = _vecTarget;
            Destroy(gameObject);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, _vecTarget, STEP / distance);
        }
    }
}
