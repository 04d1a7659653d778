/*
 * Fills a list of LobbyRaffleProduct views with a room's main raffles. Setting Model creates the
 * list once, empties it, and then adds one item per entry of mainRaffles. Each item gets its
 * raffle through LobbyRaffleProduct.Model.
 */
using BelteNor.Binding;
using BelteNor.Tools;
using Server.Generated.Payload.LuckyStarz;

public class LobbyRaffle : PropertyBindableBehaviourBase
{
    private Room mModel;

    private ListView<Raffle, LobbyRaffleProduct> mProductList;

    public Room Model { get { return mModel; } set { ModelSet(value); } }

    private void ModelSet(Room model)
    {
        mModel = model;
        InitProductList();
        mProductList.Clear();
        foreach (var p in model.mainRaffles)
        {
            mProductList.Add(p, true);
        }
    }

    private void InitProductList()
    {
        // Built only once. The first LobbyRaffleProduct found among the children serves as the
        // item template.
        if (mProductList == null) mProductList = new ListView<Raffle, LobbyRaffleProduct>(GetComponentInChildren<LobbyRaffleProduct>(),
            (Raffle li, LobbyRaffleProduct vi) =>
            {
                vi.Model = li;
            });
    }
}
