/*
 * Shows one raffle as a bindable icon, a sale-progress fraction and a sold-out flag. Setting Model
 * clears the icon and starts a sprite load from the raffle's first image URL. It then works out
 * the other two values from the ticket counts.
 */
using BelteNor.Binding;
using BelteNor.Tools;
using Server.Generated.Payload.LuckyStarz;
using UnityEngine;

public class LobbyRaffleProduct : PropertyBindableBehaviourBase
{
    private Sprite mIcon;
    private float mProgress;
    private bool mIsRaffling;

    private Raffle mModel;

    [Bindable]
    public Sprite Icon
    {
        get { return mIcon; }
        set
        {
            mIcon = value;
            RaisePropertyChanged(MemberName.Init<Sprite>(() => Icon));
        }
    }

    [Bindable]
    public float Progress
    {
        get { return mProgress; }
        set
        {
            mProgress = value;
            RaisePropertyChanged(MemberName.Init<float>(() => Progress));
        }
    }

    [Bindable]
    public bool IsRaffling
    {
        get { return mIsRaffling; }
        set
        {
            mIsRaffling = value;
            RaisePropertyChanged(MemberName.Init<bool>(() => IsRaffling));
        }
    }

    public Raffle Model
    {
        set { ModelSet(value); }
        get { return mModel; }
    }

    private void ModelSet(Raffle model)
    {
        mModel = model;
        // Cleared first so the previous raffle's sprite is not shown while the new one loads. The
        // images array must hold at least one entry.
        Icon = null;
        var url = mModel.info.images[0];
        SpriteLoader.Instance.Load(url, s =>
        {
            // A slower load for an earlier model's image must not replace the current one.
            if (mModel.info.images[0] == url)
                Icon = s;
        });
        // This is the fraction of tickets sold: 30 sold and 10 left gives 30 / 40 = 0.75. If both
        // counts are 0 the division is 0/0f, which gives NaN.
        Progress = mModel.status.ticketsSold / (float)(mModel.status.ticketsSold + mModel.status.ticketsLeft);
        // True only once no tickets remain.
        IsRaffling = model.status.ticketsLeft == 0;
    }
}
