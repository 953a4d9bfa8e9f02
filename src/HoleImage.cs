/*
 * An Image whose stencil test is inverted, so it draws only where the enclosing masks have not
 * written, cutting a hole at masked areas. The stencil depth is recalculated only when flagged.
 * When the image sits under a mask and is not itself an active Mask, a stencil material comparing
 * NotEqual replaces the base material, instead of the Equal comparison a normal maskable Image
 * uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class HoleImage : Image
{
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        var toUse = baseMaterial;
        if (m_ShouldRecalculateStencil)
        {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }
        var maskComponent = GetComponent<Mask>();

        if (m_StencilValue > 0 && (maskComponent == null || !maskComponent.IsActive()))
        {
            // The reference and read mask are (1 << depth) - 1; for example, depth 2 gives 3, so
            // only pixels whose stencil differs from 3 are drawn.
            var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
            // The previous mask material is released from StencilMaterial before the new one is
            // stored, keeping its reference count balanced.
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = maskMat;
            toUse = m_MaskMaterial;
        }
        return toUse;
    }
}
