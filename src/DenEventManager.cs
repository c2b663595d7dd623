using UnityEngine;
using System.Collections;

public class DenEventManager : SingletonManagerBase<DenEventManager>
{
    public override void MStart()
    {
        base.MStart();

        SubscribeEvents();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();

        UnsubscribeEvents();
    }


    // MessageDispatcher에서 호출되는 메소드,
    // 이벤트 발생 시점에 맞는 DenItemManager의 이벤트 매소드를 호출하는 코루틴 생성
    private void OnDenState(IMessage inMsg)
    {
        // Each message gets its own coroutine, so messages arriving before DenItemManager exists
        // are held rather than dropped.
        StartCoroutine(SendMessageToDenItemManager(inMsg));
    }


    // 생성된 코루틴의 이벤트 전달대상인 DenitemManager가 생성될 때까지 대기 
    // DenItemManager 생성 완료 후 파라미터로 받아온 DenItemManager의 이벤트 발생을 전달
    IEnumerator SendMessageToDenItemManager(IMessage inMsg)
    {
        // DenItemManager가 생성될 때까지 대기
        while(DenItemManager.instance == null)
        {
            yield return null;
        }

        // Runs only once DenItemManager.instance is non-null; if it never appears, the coroutine
        // keeps polling every frame until this object is destroyed.
        DenItemManager.instance.OnDenState_External(inMsg);
    }




    // MessageDispatcher에 OnDenState 매소드 등록
    private void SubscribeEvents()
    {
        MessageDispatcher.AddListener("Network.ds", OnDenState);
    }

    // MessageDispacher에서 OnDenState 매소드 등록 해지
    private void UnsubscribeEvents()
    {
        // Must use the same key and handler as AddListener, or the listener stays registered.
        MessageDispatcher.RemoveListener("Network.ds", OnDenState);
    }
}
