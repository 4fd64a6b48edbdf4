// Plain-SVG line chart behind LineChart.razor.cs: the component imports this module and then calls the
// global rms_chart.linechart(element, options, internal, dotNetRef) on every redraw (options and internal
// are LineChartOptions and LineChartOptionsInternal in camelCase JSON).
const NS = 'http://www.w3.org/2000/svg';
const COLORS = ['#1e88e5', '#e53935', '#43a047', '#fb8c00', '#8e24aa', '#00897b', '#6d4c41', '#d81b60'];
const WARN_FILL = 'rgba(255,193,7,0.2)', ALARM_FILL = 'rgba(244,67,54,0.15)';
const ICONS = {
    zones: 'M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z',
    csv: 'M5 20h14v-2H5v2zM19 9h-4V3H9v6H5l7 7 7-7z',
};
const SEC = 1e3, MIN = 6e4, HOUR = 36e5, DAY = 864e5;
const TIME_STEPS = [1, 2, 5, 10, 15, 30].map(s => s * SEC).concat([1, 2, 5, 10, 15, 30].map(m => m * MIN),
    [1, 2, 3, 6, 12].map(h => h * HOUR), [1, 2, 7, 14, 28, 91, 182, 364].map(d => d * DAY));
const FONT = 12, CHAR_WIDTH = 7;

function add(parent, tag, attrs, text) {
    const node = document.createElementNS(NS, tag);
    for (const [key, value] of Object.entries(attrs)) node.setAttribute(key, value);
    if (text !== undefined) node.textContent = text;
    parent.appendChild(node);
    return node;
}

// Ticks at 1/2/5 x 10^n covering [min, max] with about `count` intervals.
function valueTicks(min, max, count) {
    const raw = (max - min) / count;
    const magnitude = 10 ** Math.floor(Math.log10(raw));
    const step = [1, 2, 5, 10].map(m => m * magnitude).find(s => s >= raw);
    const ticks = [];
    for (let i = Math.floor(min / step); i <= Math.ceil(max / step); i++) ticks.push(i * step);
    return { ticks, decimals: Math.max(0, -Math.floor(Math.log10(step))) };
}

// Ticks on whole local seconds/minutes/hours/days, so labels read 10:00, 10:15, ...
function timeTicks(min, max, count) {
    const step = TIME_STEPS.find(s => s >= (max - min) / count) ?? TIME_STEPS[TIME_STEPS.length - 1];
    const offset = -new Date(min).getTimezoneOffset() * MIN;
    const ticks = [];
    for (let t = Math.ceil((min + offset) / step) * step - offset; t <= max; t += step) ticks.push(t);
    return { ticks, step };
}

const pad2 = n => String(n).padStart(2, '0');
const formatDate = d => `${d.getFullYear()}-${pad2(d.getMonth() + 1)}-${pad2(d.getDate())}`;
const formatTime = (d, seconds) => `${pad2(d.getHours())}:${pad2(d.getMinutes())}` + (seconds ? `:${pad2(d.getSeconds())}` : '');

// [min, max] of the values; a single value is widened by `pad` (default 10 %).
function range(values, fallbackMin, fallbackMax, pad) {
    let min = Infinity, max = -Infinity;
    for (const v of values) { if (v < min) min = v; if (v > max) max = v; }  // no Math.min(...): long logs overflow the stack
    if (min === Infinity) { min = fallbackMin; max = fallbackMax; }
    pad ??= Math.abs(min || 1) * 0.1;
    return min === max ? [min - pad, max + pad] : [min, max];
}

// SVG path of one line; a null value ends the current segment (a gap), `step` follows ECharts' start/middle/end.
function linePath(points, x, y, step) {
    let path = '', previous = null;
    for (const [time, value] of points) {
        if (value === null || value === undefined || time === null) { previous = null; continue; }
        const px = x(time), py = y(value);
        if (previous === null) path += `M${px},${py}l0,0`;  // l0,0: a lone point shows as a dot
        else if (step) {
            const turn = step === 'start' ? previous[0] : step === 'middle' ? (previous[0] + px) / 2 : px;
            path += `L${turn},${previous[1]}L${turn},${py}L${px},${py}`;
        } else path += `L${px},${py}`;
        previous = [px, py];
    }
    return path;
}

function drawToolbox(svg, options, internal, dotNetRef, right) {
    const size = internal.biggerToolboxIcons ? 28 : 18;
    const buttons = [];
    if (options.showAlarmZonesToolboxButton) {
        buttons.push({ icon: ICONS.zones, title: options.languageData?.ToolAlarmZones, method: 'ToolClickAlarmZones', active: internal.showAlarmZones });
    }
    if (options.showExportToCsvToolboxButton) {
        buttons.push({ icon: ICONS.csv, title: options.languageData?.ToolCsvExport, method: 'ToolClickExportToCsv' });
    }
    buttons.forEach((button, i) => {
        const g = add(svg, 'g', { transform: `translate(${right - (buttons.length - i) * (size + 8)},4) scale(${size / 24})`, cursor: 'pointer', 'data-tool': button.method });
        add(g, 'title', {}, button.title ?? '');
        add(g, 'rect', { width: 24, height: 24, fill: 'transparent' });
        add(g, 'path', { d: button.icon, fill: button.active ? '#e53935' : '#666' });
        g.addEventListener('click', () => dotNetRef.invokeMethodAsync(button.method));
    });
    return buttons.length * (size + 8) + 8;
}

function drawLegend(svg, lines, width, top) {
    let x = 8, y = top;
    lines.forEach((line, i) => {
        const itemWidth = 28 + (line.name ?? '').length * CHAR_WIDTH;
        if (x > 8 && x + itemWidth > width) { x = 8; y += FONT + 8; }
        add(svg, 'rect', { x, y: y - 4, width: 16, height: 4, fill: COLORS[i % COLORS.length] });
        add(svg, 'text', { x: x + 20, y: y, 'font-size': FONT, fill: '#333' }, line.name ?? '');
        x += itemWidth;
    });
    return y + 10;
}

// Filled bands: alarm below AlarmLow/above AlarmHigh, warning between a warning limit and its alarm limit.
function drawZones(svg, options, y, left, right, yMin, yMax) {
    const band = (from, to, fill) => {
        const top = y(Math.min(Math.max(to, yMin), yMax)), bottom = y(Math.max(Math.min(from, yMax), yMin));
        if (bottom > top) add(svg, 'rect', { x: left, y: top, width: right - left, height: bottom - top, fill });
    };
    const { warnLow, warnHigh, alarmLow, alarmHigh } = options;
    if (alarmLow != null) band(-Infinity, alarmLow, ALARM_FILL);
    if (warnLow != null) band(alarmLow ?? -Infinity, warnLow, WARN_FILL);
    if (warnHigh != null) band(warnHigh, alarmHigh ?? Infinity, WARN_FILL);
    if (alarmHigh != null) band(alarmHigh, Infinity, ALARM_FILL);
    for (const [value, color] of [[alarmLow, '#e53935'], [warnLow, '#ffb300'], [warnHigh, '#ffb300'], [alarmHigh, '#e53935']]) {
        if (value != null && value >= yMin && value <= yMax) {
            add(svg, 'line', { x1: left, x2: right, y1: y(value), y2: y(value), stroke: color, 'stroke-dasharray': '4 3' });
        }
    }
}

function draw(element, options, internal, dotNetRef) {
    const width = element.clientWidth, height = element.clientHeight;
    if (!width || !height) { element.replaceChildren(); return; }  // hidden; the resize watch redraws when shown
    const svg = document.createElementNS(NS, 'svg');
    svg.setAttribute('width', width);
    svg.setAttribute('height', height);
    svg.style.fontFamily = 'inherit';
    const lines = options.lines ?? [];
    const toolboxWidth = drawToolbox(svg, options, internal, dotNetRef, width);
    const top = drawLegend(svg, lines, width - toolboxWidth, 18) + 8;

    const points = lines.flatMap(line => line.data ?? []);
    const now = Date.now();
    const [xMin, xMax] = range(points.map(p => p[0]).filter(t => t !== null), now - HOUR, now, MIN);
    const limits = internal.showAlarmZones
        ? [options.warnLow, options.warnHigh, options.alarmLow, options.alarmHigh].filter(v => v != null) : [];
    const [valueMin, valueMax] = range(points.map(p => p[1]).filter(v => v !== null).concat(limits), 0, 1);
    const bottom = height - 2 * FONT - 12;
    const yAxis = valueTicks(valueMin, valueMax, Math.max(2, Math.floor((bottom - top) / 40)));
    const yMin = yAxis.ticks[0], yMax = yAxis.ticks[yAxis.ticks.length - 1];
    const yLabels = yAxis.ticks.map(v => v.toFixed(yAxis.decimals));
    const left = Math.max(32, 12 + Math.max(...yLabels.map(l => l.length)) * CHAR_WIDTH), right = width - 30;
    const x = t => left + (t - xMin) / (xMax - xMin) * (right - left);
    const y = v => bottom - (v - yMin) / (yMax - yMin) * (bottom - top);

    if (internal.showAlarmZones) drawZones(svg, options, y, left, right, yMin, yMax);
    yAxis.ticks.forEach((v, i) => {
        add(svg, 'line', { x1: left, x2: right, y1: y(v), y2: y(v), stroke: '#e0e0e0' });
        add(svg, 'text', { x: left - 6, y: y(v) + 4, 'text-anchor': 'end', 'font-size': FONT, fill: '#555' }, yLabels[i]);
    });
    const xAxis = timeTicks(xMin, xMax, Math.max(2, Math.floor((right - left) / 90)));
    let lastDate = '';
    for (const t of xAxis.ticks) {
        const date = new Date(t), day = formatDate(date);
        add(svg, 'line', { x1: x(t), x2: x(t), y1: bottom, y2: bottom + 4, stroke: '#999' });
        if (xAxis.step < DAY) add(svg, 'text', { x: x(t), y: bottom + FONT + 4, 'text-anchor': 'middle', 'font-size': FONT, fill: '#555' }, formatTime(date, xAxis.step < MIN));
        if (day !== lastDate) add(svg, 'text', { x: x(t), y: bottom + 2 * FONT + 8, 'font-size': FONT, fill: '#555' }, day);
        lastDate = day;
    }
    add(svg, 'line', { x1: left, x2: right, y1: bottom, y2: bottom, stroke: '#999' });

    const clipId = 'rms-chart-clip-' + Math.random().toString(36).slice(2);
    add(add(svg, 'clipPath', { id: clipId }), 'rect', { x: left, y: top - 2, width: right - left, height: bottom - top + 4 });
    lines.forEach((line, i) => add(svg, 'path', {
        d: linePath(line.data ?? [], x, y, line.step), fill: 'none', stroke: COLORS[i % COLORS.length],
        'stroke-width': 2, 'stroke-linejoin': 'round', 'stroke-linecap': 'round', 'clip-path': `url(#${clipId})`,
    }));
    element.replaceChildren(svg);
}

// One ResizeObserver per element: a size change asks .NET for a redraw (which also applies a new icon size);
// once the component has removed the element the observer is dropped.
function watchSize(element, dotNetRef) {
    const state = element.rmsChart ??= {};
    state.dotNetRef = dotNetRef;
    state.size = `${element.clientWidth}x${element.clientHeight}`;
    if (state.observer) return;
    state.observer = new ResizeObserver(() => {
        if (!element.isConnected) { state.observer.disconnect(); return; }
        if (`${element.clientWidth}x${element.clientHeight}` === state.size) return;
        clearTimeout(state.timer);
        state.timer = setTimeout(() => state.dotNetRef.invokeMethodAsync('RequestReload'), 200);
    });
    state.observer.observe(element);
}

window.rms_chart = {
    linechart(element, options, internal, dotNetRef) {
        draw(element, options, internal, dotNetRef);
        watchSize(element, dotNetRef);
    },
};
