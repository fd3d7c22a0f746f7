// Plain stand-in for one video-conference device, so that VCUtility and its tests have
// something to talk to: not the device's firmware. One process per device, on a loopback
// address, port 80:
//   node device.js --ip 127.0.0.2 --password 1234 [--model M] [--name N] [--fw F] [--mac A]
//                  [--rate BYTES_PER_SECOND] [--reboot MILLISECONDS]
// HTTP: /docmd?jdoc=[{"cmd":"login",...},{"cmd":"getinfo"|"nop"|"logout"|"abortisp"}],
// POST /isp/upload (multipart, field file-isp), GET/POST /phonebook, GET /log.
// socket.io: on "isp" it emits "isp-progress" with a string holding JSON.
// Each thing it does is a line of its log, printed as well.
const http = require('http');
const { Server } = require('socket.io');

const opt = { ip: '127.0.0.2', password: '1234', model: 'VC-1000', name: 'Meeting Room',
  fw: 'VC_A1_1.00', mac: '00:11:22:33:44:55', rate: '200000', reboot: '3000' };
for (let i = 2; i + 1 < process.argv.length; i += 2) opt[process.argv[i].replace(/^--/, '')] = process.argv[i + 1];

const sessions = new Set();
const logLines = [];
let phonebook = '<?xml version="1.0" encoding="utf-8"?>\n<PhoneBook>\n  <Entry Name="' + opt.name + '" Number="' + opt.ip + '" />\n</PhoneBook>\n';
let rebooting = false;
let upload = null;

function log(line) {
  logLines.push(new Date().toISOString() + ' ' + line);
  console.log(line);
}

// JSON with every character past ASCII as a \uXXXX escape, as the device sends it.
function send(res, value) {
  res.setHeader('Content-Type', 'application/json');
  res.end(JSON.stringify(value).replace(/[\u007f-\uffff]/g, c => '\\u' + c.charCodeAt(0).toString(16).padStart(4, '0')));
}

function progress(status) {
  io.emit('isp-progress', JSON.stringify(status));
}

// Drops its sockets and sessions, refuses everything for a while, then comes back with fw.
function reboot(fw) {
  progress({ status: 'REBOOT' });
  rebooting = true;
  sessions.clear();
  setTimeout(() => io.disconnectSockets(true), 300);
  setTimeout(() => {
    opt.fw = fw;
    rebooting = false;
    log('Rebooted with FW ' + fw);
  }, +opt.reboot);
}

function run(cmd, session) {
  switch (cmd) {
    case 'nop': return { result: 'OK' };
    case 'getinfo': return { result: 'OK', model: opt.model, sitename: opt.name, fwversion: opt.fw, mac: opt.mac };
    case 'logout': sessions.delete(session); log('Logout'); return { result: 'OK' };
    case 'abortisp':
      if (!upload) return { result: 'no support Abort' };
      upload.abort();
      return { result: 'OK' };
    default: return { result: 'Unknown command' };
  }
}

function docmd(jdoc, res) {
  const cmds = JSON.parse(jdoc);
  let session = cmds[0].session;
  if (cmds[0].acccode !== undefined) {
    if (cmds[0].acccode !== opt.password) {
      log('Login refused: password error');
      return send(res, [{ cmd: 'login', result: 'Admin Password Error' }]);
    }
    session = Math.random().toString(16).slice(2);
    sessions.add(session);
    log('Login ' + cmds[0].device);
  } else if (!sessions.has(session)) {
    return send(res, [{ cmd: 'login', result: 'Session Error' }]);
  }
  send(res, [{ cmd: 'login', result: 'OK', session }].concat(cmds.slice(1).map(c => Object.assign({ cmd: c.cmd }, run(c.cmd, session)))));
}

// Takes the firmware at opt.rate bytes a second, then updates its parts and reboots with
// the file's first line as its FW version.
function ispUpload(req, res) {
  const size = +req.headers['content-length'];
  const chunks = [];
  let received = 0, name = '';
  upload = {
    abort() {
      upload = null;
      req.pause();
      log('Firmware upgrade aborted');
      res.end('Firmware upgrade aborted');
      setTimeout(() => reboot(opt.fw), 500);
    }
  };
  const current = upload;
  req.on('data', chunk => {
    if (upload !== current) return;
    chunks.push(chunk);
    received += chunk.length;
    name = name || (/filename="([^"]*)"/.exec(Buffer.concat(chunks).toString('latin1')) || [])[1] || '';
    progress({ status: 'UPLOADING', Progress: received, Size: size, Name: name });
    req.pause();
    setTimeout(() => req.resume(), chunk.length * 1000 / +opt.rate);
  });
  req.on('end', () => {
    if (upload !== current) return;
    upload = null;
    const body = Buffer.concat(chunks).toString('latin1');
    const fw = body.slice(body.indexOf('\r\n\r\n') + 4).split(/\r?\n/)[0];
    log('Firmware uploaded: ' + name);
    res.end('OK');
    const steps = [];
    for (const item of ['KNL', 'APP']) for (const p of [0, 50, 100]) steps.push({ status: 'UPDATING', data: { item, progress: String(p) } });
    steps.forEach((s, i) => setTimeout(() => progress(s), 300 * i));
    setTimeout(() => reboot(fw), 300 * steps.length);
  });
}

function readBody(req, done) {
  const chunks = [];
  req.on('data', c => chunks.push(c));
  req.on('end', () => done(Buffer.concat(chunks).toString()));
}

const server = http.createServer((req, res) => {
  if (rebooting) return req.socket.destroy();
  const url = new URL(req.url, 'http://' + opt.ip);
  if (url.pathname === '/docmd') return docmd(url.searchParams.get('jdoc'), res);
  if (!sessions.has(url.searchParams.get('session'))) {
    res.statusCode = 403;
    return res.end('Session Error');
  }
  if (url.pathname === '/isp/upload' && req.method === 'POST') return ispUpload(req, res);
  if (url.pathname === '/phonebook' && req.method === 'POST') {
    return readBody(req, body => { phonebook = body; log('Phonebook imported'); res.end('OK'); });
  }
  if (url.pathname === '/phonebook') {
    log('Phonebook exported');
    return res.end(phonebook);
  }
  if (url.pathname === '/log') {
    log('Log exported');
    return res.end(logLines.join('\n') + '\n');
  }
  res.statusCode = 404;
  res.end('Not Found');
});

const io = new Server(server);
io.use((socket, next) => next(rebooting ? new Error('rebooting') : undefined));
io.on('connection', socket => {
  socket.on('isp', () => socket.emit('isp-progress', JSON.stringify({ status: 'READY' })));
});

server.listen(80, opt.ip, () => log('Listening on ' + opt.ip));
